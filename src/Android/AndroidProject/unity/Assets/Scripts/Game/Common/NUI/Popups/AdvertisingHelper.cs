// The ad placements of the bank: shown when the bank opens and when it closes (PlayHaven or MoPub, as configured).
public static class AdvertisingHelper
{
	public const string BANK_LAUNCH_PLACEMENT = "bank_launch";
	public const string BANK_CLOSE_PLACEMENT = "bank_close";

	public static void BankLaunch()
	{
		if (AAds_Wrapper.Instance != null)
			AAds_Wrapper.Instance.ShowPlacementAd(BANK_LAUNCH_PLACEMENT);
	}

	public static void BankClose()
	{
		if (AAds_Wrapper.Instance != null)
			AAds_Wrapper.Instance.ShowPlacementAd(BANK_CLOSE_PLACEMENT);
	}
}
