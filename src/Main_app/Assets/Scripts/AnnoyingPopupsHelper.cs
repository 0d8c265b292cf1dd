using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Zenmetor.Localization;

public static class AnnoyingPopupsHelper
{
	static List<System.Action> _deferredShowDialogQueries = new List<System.Action>();

	public static void TryShowDeferredDialogs()
	{
		if (_deferredShowDialogQueries.Count > 0)
		{
			List<System.Action> queriesList = new List<System.Action>(_deferredShowDialogQueries);
			_deferredShowDialogQueries.Clear();
			foreach (var q in queriesList)
			{
				q();
			}
			queriesList.Clear();
		}
	}

	public static void TryShowDialog(MissionsScreen missionsScreen)
	{
		TryShowNextRegionUnlockedDlg(missionsScreen);
		TryShowGrindJustUnLockedDlg(missionsScreen);
		TryShowRateMeDlg();
		TryShowOTODlg();
		TryShowLTODlg();
		TryOpenUpsaleDlg();
		TryOpenCVADlg();
		TryShowRewardItemDlg();
		TryShowSubscriptionDlg();
		TryShowLastMysteryBoxRewardDlg();
		MainSingleton.VIPEventsService.ProcessPendingAcquiredTiers();
    }

	private static bool TryOpenUpsaleDlg()
	{
		bool result = false;
		if(MainSingleton.TutorialRoot == null)
		{
			if(!UpsalePopup.IsOpened() && !CVAPopup.IsOpened() && !InsufficientFundsPopup.IsOpened()
                && !BankPopup.IsOpened() && !MysteryBoxPayoutPopup.IsOpened())
			{
                if (UpsalePopup.CanBeOpened())
				{
					var upsalePopup = UpsalePopup.Open();
					upsalePopup.Init();
					result = true;
				}
			}
			else
			{
				_deferredShowDialogQueries.Add(() => {TryOpenUpsaleDlg();}); //it doesn't hurt if dialog is already deferred because adding is a condition in the beginning of the function.
			}
		}
		return result;
	}

	private static bool TryOpenCVADlg()
	{
		bool result = false;

		if (AAds_Wrapper.Instance.IsCVASupported() && MainSingleton.TutorialRoot == null && !MainSingleton.LevelProgression.IsLastProgressionMissionLastHeroic())
		{
			if (!CVAPopup.IsOpened() && !UpsalePopup.IsOpened() && !InsufficientFundsPopup.IsOpened() && !BankPopup.IsOpened()
                && !MysteryBoxPayoutPopup.IsOpened())
			{
                CVADlgState = CVADialogState.UNAVAILABLE;

				if (IsCVAMissionRewardAvailable() && AAds_Wrapper.Instance != null)
				{
    				AAds_Wrapper.Instance.PreloadVideoAd(MainSingleton.PlayerData.GetCVAMissionAdZone(), () =>
                        {
                            GameStatisticAnalytics.CurrentCVAOfferPlacement = CVAOfferPlacement.MISSION;
                            GameAnalytics.NavigationBetweenScreens("cva_offer_screen");
                            var p = CVAPopup.Open();
                            p.Init(CVAPopup.CVAPopupMode.OfferReward);
                            CVADlgState = CVADialogState.AVAILABLE;

                            result = true;
                        },
                        () => //on fail case
                        {
                            //Clear cva reward if we could not show fullscreen to prevent the offer from appearing every level-up
                            MainSingleton.PlayerData.SetCVAMissionReward(String.Empty, 0, String.Empty);
                        });
                }
			}
			else
			{
				_deferredShowDialogQueries.Add(() => {TryOpenCVADlg();}); //it doesn't hurt if dialog is already deferred because adding is a condition in the beginning of the function.
			}
		}
		return result;
	}

	public static bool DoesShowCVAPopup()
	{
		#if UNITY_WEBGL
		return false;
		#else
		return true;
		#endif
	}

	/// <summary>
    /// Returns true only if there is any CVA reward to play a video form.
	/// </summary>
	public static bool IsCVAMissionRewardAvailable()
	{
		return (MainSingleton.PlayerData.IsCVAMissionRewardAvailable() );
    }

    /// <summary>
    /// Returns true if the mission state allows CVA popup to to be presented and also if some CVA reward is available.
    /// </summary>
    public static bool CVAPopupCanBeShown()
    {
        bool canShow = IsCVAMissionRewardAvailable() && DoesShowCVAPopup();

        return canShow;
    }

    public enum CVADialogState { AVAILABLE, UNAVAILABLE, UNKNOWN };
    public static CVADialogState CVADlgState { get; set; }

    private static bool TryShowNextRegionUnlockedDlg(MissionsScreen missionsScreen)
	{
		bool result = false;
		if (null != missionsScreen)
		{
            int nextRegionNumber = missionsScreen.SelectedRegion + 1;
			bool regionLocked = MainSingleton.LevelProgression.IsRegionLocked(nextRegionNumber);
			if (nextRegionNumber < RegionsHelper.GetRegionsCount() && !regionLocked && !MainSingleton.LevelProgression.WasRegionMarkAsUnlocked(nextRegionNumber))
			{
				if (AAds_Wrapper.Instance != null)
				{
					AAds_Wrapper.Instance.RegionComplete(missionsScreen.SelectedRegion);
				}
				if (ANM_Wrapper.Instance != null)
				{
					ANM_Wrapper.Instance.RegionComplete(missionsScreen.SelectedRegion);
                }

                System.Action onClose = () => {missionsScreen.NextRegionUnlocked(nextRegionNumber);};
				MainSingleton.NUI.ShowInfoPopup(Strings.GetString("CONGRATULATIONS"), Strings.GetStringFormat("YOU SUCCESSFULLY COMPLETED ALL STORY MISSIONS IN REGION {0}. UNLOCK REGION {1}", nextRegionNumber, nextRegionNumber+1), onClose);
				result = true;
			}
		}
		return result;
	}
	

	private static bool TryShowRateMeDlg()
	{
		bool result = false;
		if (NormandyQualityRenderSettings.ShowRateMe)
		{
            string missionNameToShow = MainSingleton.PlayerData.GetNextRateMeMissionName();
			if (!String.IsNullOrEmpty(missionNameToShow) && MainSingleton.LevelProgression.IsMissionPassed(missionNameToShow))
			{
                MainSingleton.PlayerData.SpendRateMeMission(missionNameToShow);
                InfoPopup rateMeDialog = InfoPopup.Open();
                rateMeDialog.Init(Strings.GetString("IDS_RATE_ME_TITLE"), Strings.GetString ("IDS_RATE_ME_TEXT"));
				rateMeDialog.AddButton(Strings.GetString ("IDS_RATE_ME_OK_BTN"), UIMainButton.Style.Positive,
				() =>
				{
					AIAP_Wrapper.Instance.LaunchRateGame();
                    //No need to call this function again, because it will be shown only once during session bcs all missions are spent and only these missions are bounded to rate me mechanics.
                    MainSingleton.PlayerData.SpendAllRateMeMissions();
                });
				rateMeDialog.AddButton(Strings.GetString ("IDS_RATE_ME_CANCEL_BTN"), UIMainButton.Style.Normal,
				() =>
				{
				});
				rateMeDialog.closeButtonEnabled = false;
				result = true;
			}
		}
		return result;
	}

	private static bool TryShowGrindJustUnLockedDlg(MissionsScreen missionsScreen)
	{
		bool result = false;
		if (null != missionsScreen && MainSingleton.LevelProgression.GrindJustUnLocked())
		{
			MainSingleton.NUI.ShowInfoPopup(Strings.GetString("SKIRMISH MODE"), Strings.GetStringFormat("You have just unlocked a skirmish mode. Use it to refill your war cash or when you are stucked with upgrades."));
			result = true;
		}
		return result;
	}

	private static bool TryShowOTODlg()
	{
		bool result = false;
		List<PackShopItem> currentOTOPacks = MainSingleton.TimeOffersManager.TryGetNextOTOPacks();
		if (currentOTOPacks != null && currentOTOPacks.Count == 2)
		{
			TimeOffersPopup.Open().Init(currentOTOPacks, false);
			result = true;
		}
		else if (currentOTOPacks != null)
		{
			foreach (var oto in currentOTOPacks)
			{
				MainSingleton.PlayerData.DeactivateOfferForItem(oto.id);
            }
        }
        return result;
	}

	private static bool TryShowLTODlg()
	{
		bool result = false;
        if (MainSingleton.IsTutorialCompleted)
		{
			List<PackShopItem> LTOPacks = MainSingleton.TimeOffersManager.TryGetLTOPacks();
			if (LTOPacks != null && LTOPacks.Count == 2)
			{
				bool hasActualOffer = true;
				foreach (var pack in LTOPacks)
				{
					OfferData offer = MainSingleton.PlayerData.GetActiveOffer(pack.id);
					if (offer == null)
					{
						hasActualOffer = false;
					}
				}
				if (hasActualOffer)
				{
					TimeOffersPopup.Open().Init(LTOPacks, true);
					MainSingleton.TimeOffersManager.SpendLTOPacks(LTOPacks);
					result = true;
				}
			}
		}
		return result;
	}

	private static bool TryShowLastMysteryBoxRewardDlg()
	{
		bool result = false;
		if (!UpsalePopup.IsOpened() && !CVAPopup.IsOpened() && !InsufficientFundsPopup.IsOpened() && !BankPopup.IsOpened()
            && !VIPEventLaunchPopup.IsOpened())
		{
			if (!string.IsNullOrEmpty(MainSingleton.PlayerData.LastRewardedMysteryBoxId) && !string.IsNullOrEmpty(MainSingleton.PlayerData.LastRewardedMysteryBoxItemId))
			{
				MysteryBoxPartShopItem item = MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.LastRewardedMysteryBoxItemId) as MysteryBoxPartShopItem;
				if (item != null)
				{
					PurchaseSuccessPopup.Open(item);
				}
				MainSingleton.PlayerData.LastRewardedMysteryBoxId = string.Empty;
                MainSingleton.PlayerData.LastRewardedMysteryBoxItemId = string.Empty;
			}
			result = true;
		}
		else
		{
			_deferredShowDialogQueries.Add(() => {TryShowLastMysteryBoxRewardDlg();});
		}
		return result;
	}

	// MysteryBoxPayoutPopup
	private static bool TryShowRewardItemDlg()
	{
		bool result = false;
		if (!UpsalePopup.IsOpened() && !CVAPopup.IsOpened() && !InsufficientFundsPopup.IsOpened() && !BankPopup.IsOpened())
		{
			XmlDictionary<string, int> rewardItemsCache = MainSingleton.PlayerData.RewardCache;
			string analyticEventGoal = "GAME";
			string analyticEventType = "GAME";
			if (GameStatisticAnalytics.LastPlayedMission != null)
			{
				if (GameStatisticAnalytics.LastPlayedMission.Class == MissionClass.HEROIC_DAILY)
				{
					analyticEventGoal = "DAILY";
					analyticEventType = "REWARD";
				}
				else if (GameStatisticAnalytics.LastPlayedMission.Class == MissionClass.HEROIC_ELITE)
				{
					analyticEventGoal = "HEROIC";
					analyticEventType = "REWARD";
				}
			}
			foreach (string rewardItemId in rewardItemsCache.Keys)
			{
				ShopConfigItem RewardItem = MainSingleton.ShopData.ShopConfig.FindItemById(rewardItemId);
				if (RewardItem is MysteryBoxShopItem)
				{
					MysteryBoxShopItem mysteryBoxItem = RewardItem as MysteryBoxShopItem;
					int rewardBoxCount = rewardItemsCache[rewardItemId];
					MainSingleton.PlayerData.AddMysteryBoxSpinCount(mysteryBoxItem.id + "_reward", rewardItemsCache[rewardItemId]);
					GameAnalytics.ReceiveItem(mysteryBoxItem.IdForAnalytics, mysteryBoxItem.ItemCategoryForAnalytics, mysteryBoxItem.NameForAnalytics, mysteryBoxItem.CurrencyTypeForAnalytics, mysteryBoxItem.CurrencyAmountForAnalytics, rewardBoxCount, mysteryBoxItem.RegionNumberForAnalytics.ToString(), analyticEventGoal, analyticEventType);
					MysteryBoxPayoutPopup.Open().Init(RewardItem as MysteryBoxShopItem);
				}
				else if (RewardItem is ConsumableShopItem)
				{
					(RewardItem as ConsumableShopItem).Give(analyticEventGoal, analyticEventType);
					MysteryBoxPayoutPopup.Open().Init(RewardItem as ConsumableShopItem);
				}
				else if (RewardItem is WeaponShopItem && !(RewardItem as WeaponShopItem).IsPurchased())
				{
					(RewardItem as WeaponShopItem).Give(analyticEventGoal, analyticEventType);
					MysteryBoxPayoutPopup.Open().Init(RewardItem as WeaponShopItem);
				}
				else if (RewardItem is SuitShopItem && !(RewardItem as SuitShopItem).IsPurchased())
				{
					(RewardItem as SuitShopItem).Give(analyticEventGoal, analyticEventType);
					MysteryBoxPayoutPopup.Open().Init(RewardItem as SuitShopItem);
				}
				result = true;
			}
			MainSingleton.PlayerData.ClearRewardCache();
		}
		else
		{
			_deferredShowDialogQueries.Add(() => {TryShowRewardItemDlg();});
		}
		return result;
	}

	
	public static bool TryOpenUpgradeCompleteDlg(UpgradeManager.Upgrade upgrade)
	{
		if (Loading.Exists || TimeOffersPopup.IsOpened() || UpsalePopup.IsOpened() || CVAPopup.IsOpened() || InsufficientFundsPopup.IsOpened()
            || BankPopup.IsOpened())
		{
			_deferredShowDialogQueries.Add(() => { TryOpenUpgradeCompleteDlg(upgrade); });
			return false;
		}
		var upgradeCompletePopup = UpgradeCompletePopup.Open();
		upgradeCompletePopup.Init(upgrade);
        return true;
    }

	public static void TryShowFinishHeroicDlg(System.Action onClose)
	{
		if (MainSingleton.LevelProgression.IsLastProgressionMissionLastHeroic())
		{
            RegionData regionData = RegionsHelper.Instance.GetRegionDataBySceneName(MainSingleton.LevelProgression.LastProgressionStatistics.missionData.GetSceneName());
            Storyline.ShowDialog("heroic-finished", regionData, onClose);
		}
		else
		{
			onClose();
		}
	}

	public static bool TryShowSubscriptionDlg()
	{
        return MainSingleton.PlayerData.CheckSubscriptionReward(inBank:false);
    }
}
