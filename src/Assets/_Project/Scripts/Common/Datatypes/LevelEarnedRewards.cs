/// <summary>
/// Pays out a mission's currency rewards into the player data and builds a debug text listing them.
/// AddForMission picks the win or lose amounts from MissionData and adds the suit bonus for each
/// currency. It tags every payout with a class/type pair taken from the mission class, and credits
/// only totals above zero. GetText lists the same base amounts but leaves out the suit bonuses.
/// </summary>
public class LevelEarnedRewards
{
    public void AddForMission(MissionData missionData, bool win)
    {
        // The suit bonuses are read once and added to both the win and the lose amounts, so a lost
        // mission can pay from the bonus alone: a lose reward of 0 plus a bonus of 5 credits 5.
        int bonusSc = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.SC_BONUS);
        int bonusHc = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.HC_BONUS);
        int bonusGc = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.GC_BONUS);

        // Any class other than the two heroic ones keeps "GAME"/"GAME". The pair travels with the
        // source enum into each Add call.
        var missionClass = "GAME";
        var missionType = "GAME";
        if (missionData.Class == MissionClass.HEROIC_DAILY)
        {
            missionClass = "DAILY";
            missionType = "REWARD";
        }
        else if (missionData.Class == MissionClass.HEROIC_ELITE)
        {
            missionClass = "HEROIC";
            missionType = "REWARD";
        }

        if (win)
        {
            int rewSc = missionData.RewardSC() + bonusSc;
            int rewHc = missionData.RewardHC + bonusHc;
            int rewTc = missionData.RewardTC + bonusGc;

            // A total of zero or below makes no call, so that currency is not credited at all.
            if (rewSc > 0)
                MainSingleton.PlayerData.AddSoftCurrency(rewSc, PlayerData.SCSource.WinMission, missionClass, missionType, false);
            if (rewHc > 0)
                MainSingleton.PlayerData.AddHardCurrency(rewHc, PlayerData.HCSource.WinMission, missionClass, missionType, false);
            if (rewTc > 0)
                MainSingleton.PlayerData.AddGemsCurrency(rewTc, PlayerData.GCSource.WinMission, missionClass, missionType);
        }
        else
        {
            int lrSc = missionData.LoseRewardSC() + bonusSc;
            int lrHc = missionData.LoseRewardHC + bonusHc;
            int lrTc = missionData.LoseRewardTC + bonusGc;

            if (lrSc > 0)
                MainSingleton.PlayerData.AddSoftCurrency(lrSc, PlayerData.SCSource.LoseMission, missionClass, missionType, false);
            if (lrHc > 0)
                MainSingleton.PlayerData.AddHardCurrency(lrHc, PlayerData.HCSource.LoseMission, missionClass, missionType, false);
            if (lrTc > 0)
                MainSingleton.PlayerData.AddGemsCurrency(lrTc, PlayerData.GCSource.LoseMission, missionClass, missionType);
        }
    }

	/// <summary>
	/// For debuging
	/// </summary>
    public string GetText(MissionData missionData, bool win)
    {
        // Only base amounts appear here, without suit bonuses, each prefixed by a newline. If no
        // amount is positive, the string stays empty.
        string str = string.Empty;
        if (win)
        {
            if (missionData.RewardSC() > 0)
                str += "\nSC Reward: " + missionData.RewardSC();
            if (missionData.RewardHC > 0)
                str += "\nHC Reward: " + missionData.RewardHC;
			if (missionData.RewardTC > 0)
                str += "\nTC Reward: " + missionData.RewardTC;
        }
        else
        {
            if (missionData.LoseRewardSC() > 0)
                str += "\nSC LoseReward: " + missionData.LoseRewardSC();
            if (missionData.LoseRewardHC > 0)
                str += "\nHC LoseReward: " + missionData.LoseRewardHC;
			if (missionData.LoseRewardTC > 0)
                str += "\nTC LoseReward: " + missionData.LoseRewardTC;
        }
        return str;
    }
}
