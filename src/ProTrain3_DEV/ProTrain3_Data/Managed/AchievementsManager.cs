/*
 * Reports achievement progress through SocialHelper as a fraction, where 1 means complete.
 * Campaign and weapon achievements are computed from LevelProgression and MissionsHelper. Story
 * progress per campaign is scaled by 0.2, and each weapon's ladder progress is divided by that
 * weapon's number of ladder missions in the same campaign. One-off events such as using a medkit
 * report 1 directly. Methods whose path includes a login run their reports inside the
 * SocialHelper.LoginAchievements callback; the NoLogin and NoCheckingConnection variants report
 * immediately.
 */
using UnityEngine;

public static class AchievementsManager
{
	/// <summary>
	/// These ids go unchanged to SocialHelper.ReportAchievementProgress. The three campaign ids are
	/// fed by both ReportMissionsProgressNoLogin and CampaignsPassed.
	/// </summary>
	private const string COMPLETE_ARDENNES_ACHIEVEMENT = "DD2_ACHIEVE_ARDENNES";
	private const string COMPLETE_GERMANY_ACHIEVEMENT = "DD2_ACHIEVE_GERMANY";
	private const string COMPLETE_ITALY_ACHIEVEMENT = "DD2_ACHIEVE_ITALY";

	/// <summary>
	/// Ranks R1, R2 and R3 are fed from the WW1, WW2 and WW3 ladders. The sniper ids take their
	/// values from the RIFLE ladder.
	/// </summary>
	private const string EAGLE_EYE_ACHIEVEMENT = "DD2_ACHIEVE_R1_SNIPER";
	private const string BODY_SNATCHER_ACHIEVEMENT = "DD2_ACHIEVE_R2_SNIPER";
	private const string SNIPER_MASTERY_ACHIEVEMENT = "DD2_ACHIEVE_R3_SNIPER";

	private const string AUTO_ASSAULT_ACHIEVEMENT = "DD2_ACHIEVE_R1_MACHINEGUN";
	private const string ASSAULT_SPECIALIST_ACHIEVEMENT = "DD2_ACHIEVE_R2_MACHINEGUN";
	private const string SMG_MASTERY_ACHIEVEMENT = "DD2_ACHIEVE_R3_MACHINEGUN";

	private const string BIG_GUNS_ACHIEVEMENT = "DD2_ACHIEVE_R1_BAZOOKA";
	private const string BOOMSTICK_ACHIEVEMENT = "DD2_ACHIEVE_R2_BAZOOKA";
	private const string BAZOOKA_MASTERY_ACHIEVEMENT = "DD2_ACHIEVE_R3_BAZOOKA";

	/// <summary>
	/// Has a single rank, fed only from the WW1 flamethrower ladder.
	/// </summary>
	private const string FLAMETHROWER_ACHIEVEMENT = "DD2_ACHIEVE_R1_FLAMETHROWER";

	private const string FIRST_AID_ACHIEVEMENT = "DD2_ACHIEVE_FIRST_AID";
	private const string DESTRUCTION_ACHIEVEMENT = "DD2_ACHIEVE_DESTRUCTION";
	private const string DEATH_FROM_ABOVE_ACHIEVEMENT = "DD2_ACHIEVE_DEATH_FROM_ABOVE";

	private const string ELECTRIC_ACHIEVEMENT = "DD2_ACHIEVE_ELECTRIC";
	private const string MILITARY_DANDY_ACHIEVEMENT = "DD2_ACHIEVE_MILITARY_DANDY";
	private const string REVELATIONS_ACHIEVEMENT = "DD2_ACHIEVE_REVELATIONS";

	public static void LoginAndReportMissionsStats()
	{
        // The whole recomputation runs inside the login callback, so it reads progression as it
        // stands when the callback fires.
        SocialHelper.LoginAchievements(delegate()
        {
            ReportMissionsProgressNoLogin();
        });
	}

	public static void ReportMissionsProgressNoLogin()
	{
		LevelProgression progress = MainSingleton.LevelProgression;
		MissionsHelper missions = MissionsHelper.Instance;
		// Story progress of 5 maps to 1.0; for example, 3 gives 0.6.
		float ww1progress = 0.2f * progress.GetClassProgress((int)CampaignIdentifer.WW1, MissionClass.STORY, WeaponType.NONE);
		float ww2progress = 0.2f * progress.GetClassProgress((int)CampaignIdentifer.WW2, MissionClass.STORY, WeaponType.NONE);
		float ww3progress = 0.2f * progress.GetClassProgress((int)CampaignIdentifer.WW3, MissionClass.STORY, WeaponType.NONE);
		ReportProgress(COMPLETE_ARDENNES_ACHIEVEMENT, ww1progress);
		ReportProgress(COMPLETE_GERMANY_ACHIEVEMENT, ww2progress);
		ReportProgress(COMPLETE_ITALY_ACHIEVEMENT, ww3progress);

		// Denominators: how many machine-gun ladder missions each campaign has.
		int WW1With = missions.GetMissionsData(CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.MACHINE_GUN).Count;
		int WW2With = missions.GetMissionsData(CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.MACHINE_GUN).Count;
		int WW3With = missions.GetMissionsData(CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.MACHINE_GUN).Count;

		int WW1 = progress.GetClassProgress((int)CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.MACHINE_GUN);
		int WW2 = progress.GetClassProgress((int)CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.MACHINE_GUN);
		int WW3 = progress.GetClassProgress((int)CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.MACHINE_GUN);

		// Multiplying by 1f forces float division, so 3 of 4 missions gives 0.75 rather than
		// integer 0. A campaign with no such missions gives Infinity, or NaN when its progress is
		// also 0.
		ReportProgress(AUTO_ASSAULT_ACHIEVEMENT, 1f * WW1 / WW1With);
		ReportProgress(ASSAULT_SPECIALIST_ACHIEVEMENT, 1f * WW2 / WW2With);
		ReportProgress(SMG_MASTERY_ACHIEVEMENT, 1f * WW3 / WW3With);

		// The same six variables are reused for each weapon, so each block must set both the
		// counts and the progress before its reports.
		WW1With = missions.GetMissionsData(CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.RIFLE).Count;
		WW2With = missions.GetMissionsData(CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.RIFLE).Count;
		WW3With = missions.GetMissionsData(CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.RIFLE).Count;

		WW1 = progress.GetClassProgress((int)CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.RIFLE);
		WW2 = progress.GetClassProgress((int)CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.RIFLE);
		WW3 = progress.GetClassProgress((int)CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.RIFLE);

		ReportProgress(EAGLE_EYE_ACHIEVEMENT, 1f * WW1 / WW1With);
		ReportProgress(BODY_SNATCHER_ACHIEVEMENT, 1f * WW2 / WW2With);
		ReportProgress(SNIPER_MASTERY_ACHIEVEMENT, 1f * WW3 / WW3With);

		WW1With = missions.GetMissionsData(CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER).Count;
		WW2With = missions.GetMissionsData(CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER).Count;
		WW3With = missions.GetMissionsData(CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER).Count;

		WW1 = progress.GetClassProgress((int)CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER);
		WW2 = progress.GetClassProgress((int)CampaignIdentifer.WW2, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER);
		WW3 = progress.GetClassProgress((int)CampaignIdentifer.WW3, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER);

		ReportProgress(BIG_GUNS_ACHIEVEMENT, 1f * WW1 / WW1With);
		ReportProgress(BOOMSTICK_ACHIEVEMENT, 1f * WW2 / WW2With);
		ReportProgress(BAZOOKA_MASTERY_ACHIEVEMENT, 1f * WW3 / WW3With);

		// Only WW1 is read for the flamethrower; WW2With, WW3With, WW2 and WW3 keep their
		// rocket-launcher values and are not used again.
		WW1With = missions.GetMissionsData(CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.FLAMETHROWER).Count;

		WW1 = progress.GetClassProgress((int)CampaignIdentifer.WW1, MissionClass.LADDER, WeaponType.FLAMETHROWER);

		ReportProgress(FLAMETHROWER_ACHIEVEMENT, 1f * WW1 / WW1With);
	}

	/// <summary>
	/// Event achievements report full completion at once and skip the login step. Repeated calls
	/// re-send the same value.
	/// </summary>
	public static void PurchaseEnergy()
	{
		ReportProgress(ELECTRIC_ACHIEVEMENT, 1f);
	}

	public static void CollectFullArmor()
	{
		ReportProgress(MILITARY_DANDY_ACHIEVEMENT, 1f);
	}

	public static void CheckCredits()
	{
		ReportProgress(REVELATIONS_ACHIEVEMENT, 1f);
	}

	public static void AirStrikeUsed()
	{
		ReportProgress(DEATH_FROM_ABOVE_ACHIEVEMENT, 1f);
	}

	public static void MedkitUsed()
	{
		ReportProgress(FIRST_AID_ACHIEVEMENT, 1f);
	}

	public static void UseGrenade()
	{
		ReportProgress(DESTRUCTION_ACHIEVEMENT, 1f);
	}

	public static void CampaignsPassed(float first, float second, float third)
	{
		SocialHelper.LoginAchievements(delegate()
		{
			CampaignsPassedNoCheckingConnection(first, second, third);
		});
	}

	static private void CampaignsPassedNoCheckingConnection(float first, float second, float third)
	{
		// Clamps each fraction into 0 to 1, so 1.3 is reported as 1 and -0.2 as 0.
		ReportProgress(COMPLETE_ARDENNES_ACHIEVEMENT, Mathf.Clamp(first, 0f, 1f));
		ReportProgress(COMPLETE_GERMANY_ACHIEVEMENT, Mathf.Clamp(second, 0f, 1f));
		ReportProgress(COMPLETE_ITALY_ACHIEVEMENT, Mathf.Clamp(third, 0f, 1f));
	}

	/// <summary>
	/// Every report in this class passes through here.
	/// </summary>
	public static void ReportProgress(string id, float percentage)
	{
        SocialHelper.ReportAchievementProgress(id, percentage);
	}

	public static void ReportProgressLoginRequire(string id, float percentage)
	{
        // The closure captures id and percentage, so the report is sent with these values once
        // login completes.
        SocialHelper.LoginAchievements(delegate()
        {
            ReportProgress(id, percentage);
        });
	}
}
