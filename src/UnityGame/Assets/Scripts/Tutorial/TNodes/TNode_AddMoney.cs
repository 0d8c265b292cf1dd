/*
 * Tutorial step that grants currency, shows a "+amount" warning, and hides that warning after
 * warningDuration seconds.
 */
using System.Collections;
using UnityEngine;

public class TNode_AddMoney : TNode_Base
{
	public int count = 5000;

	public string currency = Utils.SoftCurrencyName();

	public float warningDuration = 5f;

	public new static string GetName()
	{
		return "Tutorial Add Money";
	}

	public override void Activate()
	{
		base.Activate();
		// The warning always shows count, even for "soft_from_config", where the amount actually
		// granted comes from the config.
		MainSingleton.TutorialRoot.HUD.ShowWarning("+" + this.count + " " + Zenmetor.Localization.Strings.GetString("WARCASH"));
		string paramSource = "GAME";
		string paramItemID = "GAME";
		// The currency value picks hard, soft or the "soft_from_config" reward; any other value
		// grants nothing.
		if (Utils.IsHardCurrency(this.currency))
		{
			MainSingleton.PlayerData.AddHardCurrency(this.count, PlayerData.HCSource.OneTimePrize, paramSource, paramItemID);
		}
		else if (Utils.IsSoftCurrency(this.currency))
		{
			MainSingleton.PlayerData.AddSoftCurrency(this.count, PlayerData.SCSource.WinMission, paramSource, paramItemID);
		}
		else if (this.currency == "soft_from_config")
		{
			MainSingleton.PlayerData.AddSoftCurrency(PlayerHelper.Config.TutorialSCReward, PlayerData.SCSource.WinMission, paramSource, paramItemID);
		}
		// The analytics step is reported only when the last recorded step is its immediate
		// predecessor.
		if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TUTORIAL_OT_REWARD"))
		{
			GameAnalytics.TutorialStepCompleted("TUTORIAL_OT_REWARD");
		}
		// A value of -1 leaves the warning up until something else hides it.
		if (this.warningDuration != -1f)
		{
			base.StartCoroutine(this.HideWarning());
		}
	}

	private IEnumerator HideWarning()
	{
		yield return new WaitForSeconds(this.warningDuration);
		MainSingleton.TutorialRoot.HUD.HideWarning();
		yield break;
	}
}
