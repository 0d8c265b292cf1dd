using TrialPay;
using UnityEngine;

/// <summary>
/// Free gold from TrialPay's offerwall: the points that the player earns there are paid as hard currency when the
/// game synchronizes (on coming back to the game and every half minute); the points already paid are kept by
/// PlayerData.TrialPayPoints.
/// </summary>
public static class TrialPayManager
{
	private const string TRIALPAY_APP_KEY = "TRIALPAY_APP_KEY";
	private const string TOUCHPOINT = "free_gold";
	private const float SYNCHRONIZE_PERIOD_SEC = 30f;

	private static bool _wasInited = false;
	private static float _lastSynchronizeTime;

	public static bool IsTurnedOn
	{
		get { return PlayerHelper.Config.TurnOnTrialPay; }
	}

	public static void Init()
	{
		if (_wasInited)
		{
			return;
		}
		TrialPaySdk.Init(TRIALPAY_APP_KEY, AJavaTools.DeviceInfo.GetAndroidID());
		_lastSynchronizeTime = Time.realtimeSinceStartup;
		_wasInited = true;
	}

	public static void GetFreeGold()
	{
		if (_wasInited && IsTurnedOn)
		{
			TrialPaySdk.OpenOfferwall(TOUCHPOINT);
		}
	}

	public static void Resume()
	{
		if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
		{
			SynchronizePoints();
		}
	}

	public static void Handle_Update()
	{
		if (Time.realtimeSinceStartup - _lastSynchronizeTime >= SYNCHRONIZE_PERIOD_SEC)
		{
			SynchronizePoints();
		}
	}

	public static void SynchronizePoints()
	{
		_lastSynchronizeTime = Time.realtimeSinceStartup;
		if (!_wasInited || !IsTurnedOn)
		{
			return;
		}
		int total = TrialPaySdk.GetTotalPoints(TOUCHPOINT);
		PlayerData playerData = MainSingleton.PlayerData;
		int earned = total - playerData.TrialPayPoints;
		if (earned <= 0)
		{
			return;
		}
		playerData.TrialPayPoints = total;
		playerData.AddHardCurrency(earned, PlayerData.HCSource.TrialPay, AdvertisingPartners.TRIALPAY.ToString(), GameAnalytics.ADVERTISING_SOURCE_TYPE);
		MainSingleton.NUI.ShowCurrencyDeliveredPopup(earned, Utils.HardCurrencyName());
	}
}
