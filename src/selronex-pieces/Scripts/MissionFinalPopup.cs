/*
 * Shows the end-of-mission popup for a win or a loss, lists objective, per-statistic bonus, armor
 * and total rewards, credits the bonus currency, and routes the continue and restart buttons to
 * the caller's callbacks. Awake looks up the child widgets, sets them transparent and collects two
 * animation groups. Init, called by the opener after Open, uses those fields to fill every row and
 * wire the buttons. Start plays the first animation group. ClosePopUp uses the second group so
 * that a tap during the intro only skips it, and a later tap runs the button action.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionFinalPopup : NUIPopup
{
	private const int statTextSize = 29;
	
	public int statsSpacingY = 42;
	public float statsCenterPosPercent = 0.6f;
	public System.Action onClose = null;
	public Color statColor = Color.grey;
	/// <summary>
	/// Base start delays in seconds for the bonus rows' name, amount and reward widgets.
	/// InitBonusAnimation adds 0.1 s per row index to each of them.
	/// </summary>
	float _bonusDelay = 2f;
	float _bonusAmountDelay = 2.4f;
	float _bonusRewardDelay = 3f;
	
	UILabel _titleWin = null;
	UILabel _titleLose = null;
	UIDDayButton _restartButton = null;
	UIDDayButton _continueButtonLose = null;
	UIDDayButton _continueButtonWin = null;
	UISprite _glow = null;
	
	UIPanel _restartPanel = null;
	UIPanel _continuePanelLose = null;
	UIPanel _continuePanelWin = null;
	UIPanel _base = null;
	UIPanel _wingsOfWin = null;
	UIPanel _wingsOfLoose = null;
	
	/// <summary>
	/// Animations with id "FadeOut" on the base panel, which Start plays. _finalAnims holds the
	/// animations in the base panel's children, which ClosePopUp checks and fast-forwards.
	/// </summary>
	List<UIAnimation> _anims = null;
	List<UIAnimation> _finalAnims = null;
	bool _anumSkiped = false;
	
	public static MissionFinalPopup Open()
	{
		// The button handlers are assigned only in Init, so the caller has to call Init on the
		// returned popup before the buttons do anything.
		return NUIWindow.Open<MissionFinalPopup>();
	}
		
	public override bool IsCached()
	{
		return false;
	}

	public override float GetFadeAlpha() {
		return 1.0f;
	}
	
	public override float GetAnimationDuration()
	{
		return 0.6f;
	}
	
	void Awake()
	{
		// The lists are created before the lookups below because the animation callbacks add to
		// them straight away.
		_anims = new List<UIAnimation>();
		_finalAnims = new List<UIAnimation>();
		
		GetComponent<UIPanel>(ref _base, "All/Base");
		GetComponent<UILabel>(ref _titleWin, "All/Base/WingsOfWin/Title");
		GetComponent<UILabel>(ref _titleLose, "All/Base/WingsOfLoose/Title");
		GetComponent<UIDDayButton>(ref _restartButton, "All/Base/RestartButton");
		GetComponent<UIDDayButton>(ref _continueButtonLose, "All/Base/ContinueButtonLose");
		GetComponent<UIDDayButton>(ref _continueButtonWin, "All/Base/ContinueButtonWin");
		GetComponent<UIPanel>(ref _restartPanel, "All/Base/RestartButton");
		GetComponent<UIPanel>(ref _continuePanelLose, "All/Base/ContinueButtonLose");
		GetComponent<UIPanel>(ref _continuePanelWin, "All/Base/ContinueButtonWin");
		GetComponent<UIPanel>(ref _wingsOfWin, "All/Base/WingsOfWin");
		GetComponent<UIPanel>(ref _wingsOfLoose, "All/Base/WingsOfLoose");
		GetComponent<UISprite>(ref _glow, "All/Base/Background/Background4");
		
		// The win and lose wings, the three button panels and the base panel all start at alpha 0,
		// so nothing shows until the animations make it visible.
		_wingsOfLoose.alpha = 0.0f;
		_wingsOfWin.alpha = 0.0f;
		
		_restartPanel.alpha = 0.0f;
		_continuePanelLose.alpha = 0.0f;
		_continuePanelWin.alpha = 0.0f;
		_base.alpha = 0.0f;
		
		UIAnimationUtil.GetAllUIAnimationsById(_base, "FadeOut", delegate(UIAnimation a) {
			_anims.Add(a);
		});
		
		// Each animation in the base panel's children is shifted 0.4 s later and kept in
		// _finalAnims, so ClosePopUp can tell whether the intro is still running.
		UIAnimationUtil.GetAllUIAnimationsByIdInChildren(_base, string.Empty, delegate(UIAnimation a) {
			a.delayBeforeStart += 0.4f; // delay all 0.4 seconds
			_finalAnims.Add(a);
		});

		closeOnTapOutsideOfWindow = false;
		_anumSkiped = false;
	}
	
	void Start()
	{
		// The button texts are localized here rather than in Awake. Both continue buttons share
		// the same key.
		_restartButton.SetText(Zenmetor.Localization.Strings.GetString("IDS_GAME_RESTART_BTN"));
		_continueButtonLose.SetText(Zenmetor.Localization.Strings.GetString("NEXT"));
		_continueButtonWin.SetText(Zenmetor.Localization.Strings.GetString("NEXT"));

		// These are only the "FadeOut" animations gathered in Awake. The children's animations in
		// _finalAnims are not started here.
		for (int i = 0; i < _anims.Count; ++i)
		{
			_anims[i].Play();
		}
		
		// hook game analytics
		if (!TutorialRoot.IsMainCompleted() && 
			GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("VICTORY"))
		{
			GameAnalytics.TutorialStepCompleted("VICTORY");
		}
	}
	
	/// <summary>
	/// Fills a reward row without setting any animation timing. It is used for the Objectives row
	/// and for the Total row. The bonus amount arguments are accepted but do not affect what is
	/// shown.
	/// </summary>
	void SetMultiCurrencyReward(bool total, string path, string nameLabel, string amountLabel, int rewardSC, int rewardHC, int rewardTC, int bonusRewardSC, int bonusRewardHC, int bonusRewardTC)
	{
		UILabel name = null;
		UILabel amount = null;
		UILabel reward1 = null;
		UILabel reward2 = null;
		UISprite currency1 = null;
		UISprite currency2 = null;
		UISpriteCustom horizontal = null;
		
		GetComponent<UILabel>(ref name, path + "/Name");
		GetComponent<UILabel>(ref amount, path + "/Amount");
		GetComponent<UILabel>(ref reward1, path + "/Reward1");
		GetComponent<UILabel>(ref reward2, path + "/Reward2");
		GetComponent<UISprite>(ref currency1, path + "/Currency1");
		GetComponent<UISprite>(ref currency2, path + "/Currency2");
		GetComponent<UISpriteCustom>(ref horizontal, path + "/Horizontal");
		
		// The row title colour is the only difference between the Total row (total true) and the
		// Objectives row.
		name.color = total ? Const.CURRENCY_2_COLOR : Const.CURRENCY_1_COLOR;
		name.alpha = 0.0f;
		amount.alpha = 0.0f;
		reward1.alpha = 0.0f;
		reward2.alpha = 0.0f;
		currency1.alpha = 0.0f;
		currency2.alpha = 0.0f;
		horizontal.alpha = 0.0f;
		
		name.text = nameLabel;
		amount.text = amountLabel;
		
		// Both reward slots start hidden. ActivateReward fills them in call order, so the positive
		// currencies take slot 1 and then slot 2.
		currency1.gameObject.SetActive(false);
		reward1.gameObject.SetActive(false);
		currency2.gameObject.SetActive(false);
		reward2.gameObject.SetActive(false);
		
		System.Action<int, int, string, Color> ActivateReward =
			delegate(int rewardAmount, int bonusRewardAmount, string spriteName, Color color)
			{
				// A call fills the first inactive slot. A third positive currency finds both slots
				// active and is not shown. For example, SC 10, TC 0, HC 3 shows Warcash 10 in slot
				// 1 and Gold 3 in slot 2.
				if (!currency1.gameObject.activeSelf)
				{
					currency1.gameObject.SetActive(true);
					reward1.gameObject.SetActive(true);
					currency1.spriteName = spriteName;
					reward1.text = rewardAmount.ToString();
				}
				else if (!currency2.gameObject.activeSelf)
				{
					currency2.gameObject.SetActive(true);
					reward2.gameObject.SetActive(true);
					currency2.spriteName = spriteName;
					reward2.text = rewardAmount.ToString();
				}
			};
		
		// The order of the checks is SC, then TC, then HC. It decides which currency gets slot 1,
		// and HC is the one dropped when all three are positive.
		if (rewardSC > 0)
		{
			ActivateReward(rewardSC, bonusRewardSC, "Warcash_icon", Const.CURRENCY_1_COLOR);
		}
		
		if (rewardTC > 0)
		{
			ActivateReward(rewardTC, bonusRewardTC, "Gems_icon", Const.CURRENCY_2_COLOR);
		}
		
		if (rewardHC > 0)
		{
			ActivateReward(rewardHC, bonusRewardHC, "Gold_Icon", Const.CURRENCY_3_COLOR);
		}
	}
	
	/// <summary>
	/// InitAnim replaces the start delay instead of adding to it. For the bonus row widgets, that
	/// sets any earlier offset on the same animation to the values given here.
	/// </summary>
	void InitAnim(UIAnimation a, float delay, float duration)
	{
		a.delayBeforeStart = delay;
		a.duration = duration;
	}
	
	void InitAnim(UITweener a, float delay, float duration)
	{
		a.delay = delay;
		a.duration = duration;
	}
	
	/// <summary>
	/// Staggers one bonus row by its slot index. Every UIAnimation and UITweener on a widget gets
	/// the same delay and duration. For index 2, the name starts at 2.2 s for 0.5 s, the amount at
	/// 2.6 s for 0.4 s, and both reward and currency pairs at 3.2 s for 0.4 s.
	/// </summary>
	void InitBonusAnimation(int index, UIWidget name, UIWidget amount, UIWidget reward1, UIWidget currency1, UIWidget reward2, UIWidget currency2)
	{
		//name
		UIAnimationUtil.GetAllUIAnimations(name, delegate(UIAnimation a) { InitAnim(a, _bonusDelay + index * 0.1f, 0.5f); });
		UIAnimationUtil.GetAllUITweeners(name, delegate(UITweener a) { InitAnim(a, _bonusDelay + index * 0.1f, 0.5f); });
		//amount
		UIAnimationUtil.GetAllUIAnimations(amount, delegate(UIAnimation a) { InitAnim(a, _bonusAmountDelay + index * 0.1f, 0.4f); });
		UIAnimationUtil.GetAllUITweeners(amount, delegate(UITweener a) { InitAnim(a, _bonusAmountDelay + index * 0.1f, 0.4f); });
		//reward1
		UIAnimationUtil.GetAllUIAnimations(reward1, delegate(UIAnimation a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		UIAnimationUtil.GetAllUITweeners(reward1, delegate(UITweener a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		//currency1
		UIAnimationUtil.GetAllUIAnimations(currency1, delegate(UIAnimation a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		UIAnimationUtil.GetAllUITweeners(currency1, delegate(UITweener a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		//reward2
		UIAnimationUtil.GetAllUIAnimations(reward2, delegate(UIAnimation a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		UIAnimationUtil.GetAllUITweeners(reward2, delegate(UITweener a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		//currency2
		UIAnimationUtil.GetAllUIAnimations(currency2, delegate(UIAnimation a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
		UIAnimationUtil.GetAllUITweeners(currency2, delegate(UITweener a) { InitAnim(a, _bonusRewardDelay + index * 0.1f, 0.4f); });
	}

	/// <summary>
	/// Shows one statistic bonus row with a single currency in slot 1, and hides slot 2. The shown
	/// currency is HC if it is positive, otherwise TC, otherwise SC.
	/// </summary>
	void SetSingleCurrencyReward(int index, string path, string nameLabel, string amountLabel, int rewardSC, int rewardHC, int rewardTC, 
		int objectiveRewardSC, int objectiveRewardHC, int objectiveRewardTC)
	{
		UILabel name = null;
		UILabel amount = null;
		UILabel reward1 = null;
		UISprite currency1 = null;
		UILabel reward2 = null;
		UISprite currency2 = null;
		
		GetComponent<UILabel>(ref name, path + "/Name");
		GetComponent<UILabel>(ref amount, path + "/Amount");
		GetComponent<UILabel>(ref reward1, path + "/Reward1");
		GetComponent<UISprite>(ref currency1, path + "/Currency1");
		GetComponent<UILabel>(ref reward2, path + "/Reward2");
		GetComponent<UISprite>(ref currency2, path + "/Currency2");
		
		InitBonusAnimation(index, name, amount, reward1, currency1, reward2, currency2);
		
		name.text = nameLabel;
		amount.text = amountLabel;
		
		// When the row earns nothing, the currency is taken from the objective totals instead, and
		// the amount shown is 0. For example, with every reward at 0 and objective HC at 5, the
		// row shows the Gold icon with "0".
		if (rewardSC == 0 && rewardHC == 0 && rewardTC == 0)
		{
			if (objectiveRewardHC > 0)
			{
				currency1.spriteName = "Gold_Icon";
				reward1.text = rewardHC.ToString();
				reward1.color = Const.CURRENCY_2_COLOR;
			}
			else if (objectiveRewardTC > 0)
			{
				currency1.spriteName = "Gems_icon";
				reward1.text = rewardTC.ToString();
				reward1.color = Const.CURRENCY_3_COLOR;
			}
			else
			{
				currency1.spriteName = "Warcash_icon";
				reward1.text = rewardSC.ToString();
				reward1.color = Const.CURRENCY_1_COLOR;
			}
		}
		else if (rewardHC > 0)
		{
			currency1.spriteName = "Gold_Icon";
			reward1.text = rewardHC.ToString();
			reward1.color = Const.CURRENCY_2_COLOR;
		}
		else if (rewardTC > 0)
		{
			currency1.spriteName = "Gems_icon";
			reward1.text = rewardTC.ToString();
			reward1.color = Const.CURRENCY_3_COLOR;
		}
		else
		{
			currency1.spriteName = "Warcash_icon";
			reward1.text = rewardSC.ToString();
			reward1.color = Const.CURRENCY_1_COLOR;
		}
		
		// The name, amount and slot 1 widgets are set transparent only after their text and sprite
		// are set. Their timing comes from InitBonusAnimation above.
		name.alpha = 0.0f;
		amount.alpha = 0.0f;
		reward1.alpha = 0.0f;
		currency1.alpha = 0.0f;
		
		reward2.gameObject.SetActive(false);
		currency2.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Bonus row variant that can show two currencies. It uses the same first-free-slot filling as
	/// the bool overload, plus the staggered timing from InitBonusAnimation. Init uses it for the
	/// armor bonus row. The colour argument passed to ActivateReward is not applied to any widget.
	/// </summary>
	void SetMultiCurrencyReward(int index, string path, string nameLabel, string amountLabel, int rewardSC, int rewardHC, int rewardTC, 
		int objectiveRewardSC, int objectiveRewardHC, int objectiveRewardTC)
	{
		UILabel name = null;
		UILabel amount = null;
		UILabel reward1 = null;
		UISprite currency1 = null;
		UILabel reward2 = null;
		UISprite currency2 = null;
		
		GetComponent<UILabel>(ref name, path + "/Name");
		GetComponent<UILabel>(ref amount, path + "/Amount");
		GetComponent<UILabel>(ref reward1, path + "/Reward1");
		GetComponent<UISprite>(ref currency1, path + "/Currency1");
		GetComponent<UILabel>(ref reward2, path + "/Reward2");
		GetComponent<UISprite>(ref currency2, path + "/Currency2");
		
		InitBonusAnimation(index, name, amount, reward1, currency1, reward2, currency2);
		
		name.text = nameLabel;
		amount.text = amountLabel;
		
		reward1.gameObject.SetActive(false);
		currency1.gameObject.SetActive(false);
		reward2.gameObject.SetActive(false);
		currency2.gameObject.SetActive(false);
		
		System.Action<int, string, Color> ActivateReward =
			delegate(int rewardAmount, string spriteName, Color color)
		{
			if (!currency1.gameObject.activeSelf)
			{
				currency1.gameObject.SetActive(true);
				reward1.gameObject.SetActive(true);
				currency1.spriteName = spriteName;
				reward1.text = rewardAmount.ToString();
			}
			else if (!currency2.gameObject.activeSelf)
			{
				currency2.gameObject.SetActive(true);
				reward2.gameObject.SetActive(true);
				currency2.spriteName = spriteName;
				reward2.text = rewardAmount.ToString();
			}
		};

		if (rewardSC > 0)
		{
			ActivateReward(rewardSC, "Warcash_icon", Const.CURRENCY_1_COLOR);
		}
		
		if (rewardTC > 0)
		{
			ActivateReward(rewardTC, "Gems_icon", Const.CURRENCY_2_COLOR);
		}
		
		if (rewardHC > 0)
		{
			ActivateReward(rewardHC, "Gold_Icon", Const.CURRENCY_3_COLOR);
		}
		
		name.alpha = 0.0f;
		amount.alpha = 0.0f;
		reward1.alpha = 0.0f;
		currency1.alpha = 0.0f;
		reward2.alpha = 0.0f;
		currency2.alpha = 0.0f;
	}
	
	/// <summary>
	/// Bonus for a statistic count, as a percentage of baseReward. The first kill gives
	/// FirstKillReward percent, each further kill gives SubsequentKillReward percent, and the
	/// result is capped at KillRewardCap percent. Example with base 100 and percentages 50, 10 and
	/// 200: first = 50, subsequent = 10, cap = 200, so a score of 4 gives 50 + 3 × 10 = 80. A score
	/// of 0 or less gives 0. Each division by 100 is integer division and truncates.
	/// </summary>
	int GetBonusReward(int score, int baseReward)
	{
		if (score > 0)
		{
			int firstKill = baseReward * PlayerHelper.Config.FirstKillReward / 100;
			int subsequentKill = baseReward * PlayerHelper.Config.SubsequentKillReward / 100;
			int killCap = baseReward * PlayerHelper.Config.KillRewardCap / 100;
			return Mathf.Clamp(firstKill + (score - 1) * subsequentKill, 0, killCap);
		}
		return 0;	
	}

	/// <summary>
	/// Comparison for List.Sort that returns v2 − v1. The statistic with the larger value therefore
	/// sorts first. For example, headshots 5 against multi-kill 2 returns −3, so headshots come
	/// before multi-kill.
	/// </summary>
	public static int CompareGameStatistics(string firstName, string secondName)
	{
		int v1 = GameStatistic.GetValue<int>(firstName);
		int v2 = GameStatistic.GetValue<int>(secondName);
		return -(v1 - v2);
	}
	
	/// <summary>
	/// Besides filling the UI, Init changes player data: it records mission completion, queues the
	/// reward item, tries the offer and credits bonus currency. Calling it more than once would
	/// repeat those effects. The endless-mode wave group result counts as a win.
	/// </summary>
	public void Init(ResultConditionType missionResult, System.Action positiveAction, System.Action negativeAction)
	{
		bool isWinner = (missionResult == ResultConditionType.MissionWin ||
						missionResult == ResultConditionType.MissionEndlessFinishedWaveGroup);
		
		if (isWinner)
		{
			MainSingleton.PlayerData.NumMissionsCompleted++;
			MainSingleton.PlayerData.SetMissionCompleted(LevelRoot.Instance.LoadedMissionData.MissionName, true);
			if (!string.IsNullOrEmpty(LevelRoot.Instance.LoadedMissionData.RewardItemId))
			{
				MainSingleton.PlayerData.AddItemToRewardCache(LevelRoot.Instance.LoadedMissionData.RewardItemId, LevelRoot.Instance.LoadedMissionData.RewardItemCount);
			}
		}
        
        // The offer is looked up for this mission under the WIN or LOSE condition that matches the
        // result.
        MainSingleton.PlayerData.TryActivateOffer(
				LevelRoot.Instance.LoadedMissionData.MissionName, 
				(isWinner ? MissionCondition.WIN : MissionCondition.LOSE));
		
		if (MainSingleton.PlayerData.LastOfferData != null)
		{
			IShopItem offerItem = MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.LastOfferData.itemId);
			//special type: xp
			if (offerItem is PackShopItem)
			{
				int duration;
				if (MainSingleton.PlayerData.LastOfferData.offerType == OfferType.LIMITED)
				{
					duration = MainSingleton.PlayerData.LastOfferTimeLeftSec;
				}
				
				//special offer for xp pack
				MainSingleton.PlayerData.TryActivateOffer(LevelRoot.Instance.LoadedMissionData.MissionName, 
					(isWinner ? MissionCondition.WIN : MissionCondition.LOSE));
			
				//special offer for xp pack
				if (MainSingleton.PlayerData.LastOfferData != null && MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.LastOfferData.itemId) is PackShopItem)
				{
					if (MainSingleton.PlayerData.LastOfferData.offerType == OfferType.LIMITED)
					{
						duration = MainSingleton.PlayerData.LastOfferTimeLeftSec;
					}
				}
			}
		}
		
		// Objective rewards come from the mission's win or lose values, depending on the result.
		// The suit bonuses below are added on top of them to give the objective totals.
		int objectiveRewardSC = isWinner ? 
			LevelRoot.Instance.LoadedMissionData.RewardSC() : 
			LevelRoot.Instance.LoadedMissionData.LoseRewardSC();
		
		int objectiveRewardHC = isWinner ? 
			LevelRoot.Instance.LoadedMissionData.RewardHC : 
			LevelRoot.Instance.LoadedMissionData.LoseRewardHC;
		
		int objectiveRewardTC = isWinner ? 
			LevelRoot.Instance.LoadedMissionData.RewardTC : 
			LevelRoot.Instance.LoadedMissionData.LoseRewardTC;
		
		int suitBonusRewardSC = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.SC_BONUS);
		int suitBonusRewardHC = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.HC_BONUS);
		int suitBonusRewardTC = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.GC_BONUS);
		
		int totalObjectiveRewardSC = objectiveRewardSC + suitBonusRewardSC;
		int totalObjectiveRewardHC = objectiveRewardHC + suitBonusRewardHC;
		int totalObjectiveRewardTC = objectiveRewardTC + suitBonusRewardTC;
		
		// The title for the other result is set to an empty string, so only one of the two titles
		// has text.
		_titleWin.text = isWinner ? Zenmetor.Localization.Strings.GetString("VICTORY") : string.Empty;
		_titleLose.text = !isWinner ? Zenmetor.Localization.Strings.GetString("DEFEAT") : string.Empty;
		_glow.color = isWinner ? Const.WIN_COLOR : Const.LOOSE_COLOR;
		_glow.alpha = 0.0f;
		
		UILabel restartCost = null;
		GetComponent<UILabel>(ref restartCost, "All/Base/RestartButton/Label3");
		
		restartCost.text = LevelRoot.Instance.LoadedMissionData.energyCost.ToString();
		
		// Restart appears only after a loss, and only when the player has enough energy for the
		// mission's energy cost. Continue appears as the win or lose variant.
		_restartButton.gameObject.SetActive(
			!isWinner && MainSingleton.EnergyManager.IsEnoughEnergy(LevelRoot.Instance.LoadedMissionData.energyCost));
		_restartButton.SetStyle(UIMainButton.Style.Positive);
		_continueButtonLose.gameObject.SetActive(!isWinner);
		_continueButtonLose.SetStyle(UIMainButton.Style.Positive);
		_continueButtonWin.gameObject.SetActive(isWinner);
		_continueButtonWin.SetStyle(UIMainButton.Style.Positive);

		_wingsOfWin.gameObject.SetActive(true);
		// The win wings stay active on both results. After a loss, their "Hide" animation is
		// played, if one exists, and the lose wings are shown as well.
		_wingsOfLoose.gameObject.SetActive(!isWinner);
		
		if (!isWinner)
		{
			UIAnimation hide = UIAnimationUtil.GetUIAnimationsById(_wingsOfWin, "Hide");
			if (hide != null)
			{
				hide.Play();
			}
		}
		
		// The Objectives row shows the base objective rewards. The suit bonus part is passed as
		// the bonus arguments and is shown separately in the armor bonus row.
		SetMultiCurrencyReward(false, "All/Base/Rewards/Objectives", Zenmetor.Localization.Strings.GetString("OBJECTIVES"), 
				string.Empty,
			   	objectiveRewardSC, objectiveRewardHC, objectiveRewardTC,
				totalObjectiveRewardSC - objectiveRewardSC, totalObjectiveRewardHC - objectiveRewardHC, totalObjectiveRewardTC - objectiveRewardTC);
		
		int totalRewardSC = totalObjectiveRewardSC;
		int totalRewardHC = totalObjectiveRewardHC;
		int totalRewardTC = totalObjectiveRewardTC;
		
		// Statistic bonuses are always scaled from the mission's lose rewards, whatever the
		// result.
		int loseRewardSC = LevelRoot.Instance.LoadedMissionData.LoseRewardSC();
		int loseRewardHC = LevelRoot.Instance.LoadedMissionData.LoseRewardHC;
		int loseRewardTC = LevelRoot.Instance.LoadedMissionData.LoseRewardTC;
		
		List<string> bonusNames = new List<string>();
		
		// Array.Find returns the matching element or the type's default. The human-target
		// statistics are used unless the mission's weapon list contains STATIONARY_MAXON, in which
		// case fighter and bomber kills are used. multi_kill is added in both cases.
		if (System.Array.Find(LevelRoot.Instance.LoadedMissionData.WeaponTypes, 
			delegate(WeaponType wt) { return wt == WeaponType.STATIONARY_MAXON;}) != WeaponType.STATIONARY_MAXON)
		{
			bonusNames.Add("killed_human_enemies_headshots");
			bonusNames.Add("killed_human_enemies_chestshots");
			bonusNames.Add("killed_human_enemies_limbshots");
			bonusNames.Add("killed_enemies_directhit");
		}
		else
		{
			bonusNames.Add("killed_fighters");
			bonusNames.Add("killed_bombers");
		}
		
		bonusNames.Add("multi_kill");
		
		//sort bonus for correct order
		bonusNames.Sort(CompareGameStatistics);
		
		// Maps a statistic key to its localized row title. An unknown key gives an empty string.
		System.Func<string, string> bonusLocalization = 
			delegate(string bonusName)
			{
				if (bonusName == "killed_human_enemies_headshots") return Zenmetor.Localization.Strings.GetString("HEADSHOT");
				if (bonusName == "killed_human_enemies_chestshots") return Zenmetor.Localization.Strings.GetString("HEARTSHOT");
				if (bonusName == "killed_human_enemies_limbshots") return Zenmetor.Localization.Strings.GetString("LIMBSHOT");
				if (bonusName == "multi_kill") return Zenmetor.Localization.Strings.GetString("MULTIKILL");
				if (bonusName == "killed_enemies_directhit") return Zenmetor.Localization.Strings.GetString("DIRECT HIT");
				if (bonusName == "killed_fighters") return Zenmetor.Localization.Strings.GetString("KILLED FIGHTERS");
				if (bonusName == "killed_bombers") return Zenmetor.Localization.Strings.GetString("KILLED BOMBERS");
				return string.Empty;
			};
		
		// There are six row slots, Bonus1 to Bonus6. The first bonusNames.Count slots show
		// statistics, the next slot shows the armor bonus and any left over are hidden. With five
		// statistics, slots 1–5 are statistics and slot 6 is armor. With three, slots 1–3 are
		// statistics, slot 4 is armor, and slots 5 and 6 are hidden.
		int bonusCount = 6;
		
		for (int i = 0; i < bonusCount; ++i)
		{
			string path = "All/Base/Rewards/Bonus" + (i + 1).ToString();
			
			if (i < bonusNames.Count)
			{
				// GetBonusReward is called here for the running total and again below for the row
				// display. The inputs are the same, so the shown amounts match what is added.
				int bonusScore = GameStatistic.GetValue<int>(bonusNames[i]);
				totalRewardSC += GetBonusReward(bonusScore, loseRewardSC);
				totalRewardHC += GetBonusReward(bonusScore, loseRewardHC);
				totalRewardTC += GetBonusReward(bonusScore, loseRewardTC);
				
				Transform bonusTransform = null;
				GetComponent<Transform>(ref bonusTransform, path);
				if (bonusTransform != null)
				{
					bonusTransform.gameObject.SetActive(true);
				}
				
				// The objective totals are passed so that a statistic row earning nothing still
				// shows a currency icon, chosen as in SetSingleCurrencyReward.
				SetSingleCurrencyReward(i, path, bonusLocalization(bonusNames[i]), "X" + bonusScore.ToString(),
										GetBonusReward(bonusScore, loseRewardSC),
										GetBonusReward(bonusScore, loseRewardHC),
										GetBonusReward(bonusScore, loseRewardTC),
										totalObjectiveRewardSC, totalObjectiveRewardHC, totalObjectiveRewardTC);
			}
			//armor bonus
			else if (i == bonusNames.Count)
			{
				Transform bonusTransform = null;
				GetComponent<Transform>(ref bonusTransform, path);
				if (bonusTransform != null)
				{
					bonusTransform.gameObject.SetActive(true);
				}
				
				// The armor row shows only the suit bonus part of each currency, which is the
				// objective total minus the objective reward.
				SetMultiCurrencyReward(i, path, Zenmetor.Localization.Strings.GetString("ARMOR BONUS"), 
										string.Empty,
									   	totalObjectiveRewardSC - objectiveRewardSC, 
									   	totalObjectiveRewardHC - objectiveRewardHC, 
									   	totalObjectiveRewardTC - objectiveRewardTC,
									   	totalObjectiveRewardSC, 
									   	totalObjectiveRewardHC, 
									   	totalObjectiveRewardTC);
			}
			else
			{
				Transform bonusTransform = null;
				GetComponent<Transform>(ref bonusTransform, path);
				if (bonusTransform != null)
				{
					bonusTransform.gameObject.SetActive(false);
				}
			}
		}
		
		// The reason and action labels passed to the currency calls below depend on the mission
		// class. Heroic daily and heroic elite missions use their own labels.
		string reason = "GAME";
		string action = "GAME";
		if (LevelRoot.Instance.LoadedMissionData.Class == MissionClass.HEROIC_DAILY)
		{
			reason = "DAILY";
			action = "REWARD";
		}
		else if (LevelRoot.Instance.LoadedMissionData.Class == MissionClass.HEROIC_ELITE)
		{
			reason = "HEROIC";
			action = "REWARD";
		}
		
		//bonus currency
		if (totalRewardSC > totalObjectiveRewardSC)
		{
			MainSingleton.PlayerData.AddSoftCurrency(totalRewardSC - totalObjectiveRewardSC, 
						isWinner ? PlayerData.SCSource.WinMission : PlayerData.SCSource.LoseMission,
						reason, action);
		}
		
		if (totalRewardHC > totalObjectiveRewardHC)
		{
			MainSingleton.PlayerData.AddHardCurrency(totalRewardHC - totalObjectiveRewardHC, 
						isWinner ? PlayerData.HCSource.WinMission : PlayerData.HCSource.LoseMission,
						reason, action);
		}
		
		if (totalRewardTC > totalObjectiveRewardTC)
		{
			MainSingleton.PlayerData.AddGemsCurrency(totalRewardTC - totalObjectiveRewardTC, 
				isWinner ? PlayerData.GCSource.WinMission : PlayerData.GCSource.LoseMission,
				reason, action);
		}
		
		// The Total row shows objective rewards plus suit bonuses plus statistic bonuses. Like any
		// row filled this way, it shows at most two currencies.
		SetMultiCurrencyReward(true, "All/Base/Rewards/Total", Zenmetor.Localization.Strings.GetString("TOTAL:"), 
					string.Empty,
					totalRewardSC, totalRewardHC, totalRewardTC, 0, 0, 0);
		
		// Both continue buttons run the same path. isWinner and the callbacks are captured, so the
		// handlers keep this Init call's result.
		_continueButtonWin.onClick = () => 
			{
				ClosePopUp(() => 
				{
					ClickButtonContinue(isWinner, positiveAction);
				});
			};
		
		_continueButtonLose.onClick = () =>
			{
				ClosePopUp(() => 
				{
					ClickButtonContinue(isWinner, positiveAction);
				});
			};
		
		_restartButton.onClick = () =>
			{
				ClosePopUp(() => 
				{
					// Energy is spent before the popup closes and before negativeAction runs, so
					// the restart is paid for by the time the caller acts on it.
					MainSingleton.EnergyManager.SpendEnergy(
						LevelRoot.Instance.LoadedMissionData);
				
					Close();
				
					if (negativeAction != null) negativeAction();
				});
			};
	}
	
	/// <summary>
	/// Sets the one-off CVA item reward for the result, unless this mission's CVA is already spent
	/// or CVA missions are locked. A null or empty ad zone is passed on as an empty string.
	/// </summary>
	void ClickButtonContinue(bool isWinner, System.Action positiveAction)
	{
		if (!MainSingleton.PlayerData.IsCVAMissionSpent(LevelRoot.Instance.LoadedMissionData.MissionName))
		{
			if (isWinner && 
				!string.IsNullOrEmpty(LevelRoot.Instance.LoadedMissionData.WinCVAItemId) && 
				LevelRoot.Instance.LoadedMissionData.WinCVAItemCount > 0 &&
				!MainSingleton.PlayerData.IsCVAMissionLocked())
			{
				MainSingleton.PlayerData.SetCVAMissionReward(LevelRoot.Instance.LoadedMissionData.WinCVAItemId, 
					LevelRoot.Instance.LoadedMissionData.WinCVAItemCount,
					string.IsNullOrEmpty(LevelRoot.Instance.LoadedMissionData.WinCVAAdZone) ? 
					string.Empty : LevelRoot.Instance.LoadedMissionData.WinCVAAdZone);
				// Only the win branch calls SpendCVAMission. After a lose reward,
				// IsCVAMissionSpent still returns false for this mission.
				MainSingleton.PlayerData.SpendCVAMission(LevelRoot.Instance.LoadedMissionData.MissionName);
			}
			
			if (!isWinner && 
				!string.IsNullOrEmpty(LevelRoot.Instance.LoadedMissionData.LoseCVAItemId) && 
				LevelRoot.Instance.LoadedMissionData.LoseCVAItemCount > 0 &&
				!MainSingleton.PlayerData.IsCVAMissionLocked())
			{
				MainSingleton.PlayerData.SetCVAMissionReward(LevelRoot.Instance.LoadedMissionData.LoseCVAItemId, 
					LevelRoot.Instance.LoadedMissionData.LoseCVAItemCount,
					string.IsNullOrEmpty(LevelRoot.Instance.LoadedMissionData.LoseCVAAdZone) ? 
					string.Empty : LevelRoot.Instance.LoadedMissionData.LoseCVAAdZone);
			}
		}
		
		// The tutorial continue step is reported only when the step recorded last is the one
		// before "TAPS_CONTINUE".
		if (!TutorialRoot.IsMainCompleted() && GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_CONTINUE"))
		{
			GameAnalytics.TutorialStepCompleted("TAPS_CONTINUE");
		}
		// The popup closes before positiveAction runs, so the caller's follow-up happens after
		// this window is gone.
		Close();
		
		if (positiveAction != null) positiveAction();
	}
	
	/// <summary>
	/// Lets the first tap during the intro finish it. If any animation in _finalAnims is still
	/// playing, all of them are stopped and jumped to their end, and the action is not run. A later
	/// tap, with nothing playing, runs the action.
	/// </summary>
	void ClosePopUp(System.Action action)
	{
		var playingFinalAnim = _finalAnims.Find(a => { return a.isPlaying; });

		if (playingFinalAnim != null && !_anumSkiped)
		{
			// Setting Time to duration after Stop leaves each animation at its final state instead
			// of where it was interrupted.
			_finalAnims.ForEach(a => { 
				a.Stop();
				a.Time = a.duration;
				});
		}
		else
		{
			action();
		}
	}
}
