/*
 * Shows a tutorial message on the HUD in a mini or full layout when the node activates. If the
 * text is non-empty, it may also report one tutorial analytics step as completed when the recorded
 * step is the one just before it.
 */
using UnityEngine;

public class TNode_ShowInfo : TNode_Base 
{
  public int speakerId;
  public bool mini;
  public Zenmetor.Localization.LocalizedString textId;
  public bool tapAnywhere = true;
	public float plateYOffset;

  public static string GetName()
  {
    return "Tutorial Show Info";
  }
  
  public override void Activate()
  {
    base.Activate();
    // mini picks only the layout; both calls get the same text, tap flag, speaker id and plate
    // offset.
    if (mini)
    {
      MainSingleton.TutorialRoot.HUD.ShowMiniInfo((string)textId, tapAnywhere, speakerId, plateYOffset);
    }
    else
    {
    MainSingleton.TutorialRoot.HUD.ShowInfo((string)textId, tapAnywhere, speakerId, plateYOffset);
    }
	
	// The branches are tried in order and report at most one step; the in-mission checks run only
	// when neither the MAP nor the FIRST_STORE_DIALOG predecessor matched.
	if(!string.IsNullOrEmpty((string)textId))
	{
		if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("MAP"))
		{
			GameAnalytics.TutorialStepCompleted("MAP");
		}
		else if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("FIRST_STORE_DIALOG"))
		{
			GameAnalytics.TutorialStepCompleted("FIRST_STORE_DIALOG");
		}
		else if(Utils.IsInMission())
		{
			if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TUTORIAL_COMPLETED") ||
				GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("SNIPER_TAG") ||
				GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG_FAIL")
			{
				GameAnalytics.TutorialStepCompleted("SNIPER_TAG");
			}
			else if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("SNIPER_TAG_ZOOM"))
			{
				GameAnalytics.TutorialStepCompleted("SNIPER_TAG_ZOOM");
			}
		}
	}
  }
}
