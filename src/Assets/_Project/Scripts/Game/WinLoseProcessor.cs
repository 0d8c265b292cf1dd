/*
 * Finishes a mission once a result condition is met: it waits, opens the final popup, plays a
 * sound, and then records statistics, progression and rewards. Awake subscribes to ConditionMet.
 * OnConditionMet stores the gameplay time and starts WaitAndShowPopup, using the death delay or
 * the mission-complete delay. The coroutine first waits until loading has ended, then for the
 * delay, then opens MissionFinalPopup with the restart or leave callbacks. One end-of-frame later
 * it applies the result according to its type. Start replaces the last progression statistics with
 * the loaded mission's data.
 */
using System.Collections;
using UnityEngine;

public class WinLoseProcessor : SingletonMonoBehaviour<WinLoseProcessor>
{
    #region Variable Declearation

    /// <summary>
    /// Credits currency through AddForMission in the win case and in both failure cases.
    /// </summary>
    public LevelEarnedRewards rewards = new LevelEarnedRewards();

    #endregion
    #region Private Methods

    protected override void Awake()
	{
        base.Awake();
        GameMessenger.Subscribe(GameMessenger.Messages.ConditionMet, this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy(); 
        GameMessenger.Unsubscribe(GameMessenger.Messages.ConditionMet, this);
    }

    // Use this for initialization
    void Start()
    {
        // Needs LevelRoot.Instance and its loaded mission to exist by the time Start runs.
        MainSingleton.LevelProgression.ReplaceLastProgressionStatistics(LevelRoot.Instance.LoadedMissionData);
    }

    void OnConditionMet(ResultConditionType type)
    {
        GameStatistic.SetValue("total_time_in_mission", GameplayTimeManager.GameplayTime);
        if (type == ResultConditionType.MissionFailedPlayerDead)
            StartCoroutine(WaitAndShowPopup(PlayerHelper.Config.DelayAfterDeath, type));
        else
            StartCoroutine(WaitAndShowPopup(PlayerHelper.DelayAfterMissionComplete, type));
    }

    void ShowReviveScreen()
    {
        var r = RevivePopup.Open();
        r.Init(Zenmetor.Localization.Strings.GetString("Revive Screen"));
        r.closeButtonEnabled = false;
    }

    void RestartLevel()
    {
        Loading.ReloadMission();
    }

    IEnumerator WaitAndShowPopup(float waitTime, ResultConditionType type)
    {
        // The wait delay only starts counting once Loading no longer exists.
        while (Loading.Exists)
            yield return null;

        yield return new WaitForSeconds(waitTime);

        if (type == ResultConditionType.MissionFailedPlayerDead)
        {
            // Both failure types pass RestartLevel as the second callback, which reloads the
            // mission. Any other result passes the leave-scene callback for both.
            MissionFinalPopup.Open().Init(type, Loading.LoadSceneAfterLevelFinished, RestartLevel);
        }
        else if (type == ResultConditionType.MissionFailed)
        {
            MissionFinalPopup.Open().Init(type, Loading.LoadSceneAfterLevelFinished, RestartLevel);
        }
        else
        {
            MissionFinalPopup.Open().Init(type, Loading.LoadSceneAfterLevelFinished, Loading.LoadSceneAfterLevelFinished);
        }

        GameMessenger.Send(GameMessenger.Messages.ShowWinLoseWindow);

        // Plays the complete sound for the result type with numeric value 0 and for an endless
        // wave group; any other type plays the fail sound.
        MainSingleton.SoundManager.PlaySound((int)type == 0 || type == ResultConditionType.MissionEndlessFinishedWaveGroup ? SoundManager.MISSION_COMPLETE_SOUND : SoundManager.MISSION_FAIL_SOUND);

        // Analytics
        yield return new WaitForEndOfFrame();
        // This part runs at the end of the frame in which the popup opened.
        var missionData = LevelRoot.Instance.LoadedMissionData;
        string missionID = GameAnalytics.KontagentMissionID(GameStatisticAnalytics.LastPlayedMissionTier, GameStatisticAnalytics.LastPlayedMissionType, GameStatisticAnalytics.LastPlayedMissionCounter, GameStatisticAnalytics.LastPlayedHeroicMission);
        // Types other than these three cases record no result and credit no rewards here.
        switch (type)
        {
            case ResultConditionType.MissionWin:
                GameStatistic.SetValue("mission_result", "MC");

                GameStatisticAnalytics.AddMissionCompletedCount(missionData.MissionName, 1);
                GameStatisticAnalytics.AddMissionCompletedCount(missionID, 1);

				bool levelWonFirstTime;
                // Progression is updated before the rewards are credited.
                MainSingleton.LevelProgression.UpdateAfterWin(missionData, out levelWonFirstTime);
                rewards.AddForMission(LevelRoot.Instance.LoadedMissionData, true);

                // Analytics receive the base rewards, without the suit bonuses added by
                // AddForMission.
                GameAnalytics.MissionCompleted(missionData.RewardSC(), missionData.RewardHC);
				MainSingleton.PlayerData.NumKilledEnemies += GameStatistic.GetValueInt("killed_human_enemies");
				// Each case ends with a flush, after its rewards and the kill count have been
				// added.
				StorageManagerCached.Flush();
                break;

            case ResultConditionType.MissionFailedPlayerDead:
                rewards.AddForMission(missionData, false);
                GameStatistic.SetValue("mission_result", "MF");
                string deadLocation = string.Empty;
                // Example: CurrentBlockingIndex 2 is reported 1-based, as "[name, 3]". With no
                // current blocking, an empty string is stored.
                if (LevelRoot.CurrentBlocking != null)
				{
					int index = LevelRoot.Instance.CurrentBlockingIndex + 1;
                    deadLocation = string.Format("[{0}, {1}]", LevelRoot.CurrentBlocking.GetDebugName(), index.ToString());
				}
                GameStatistic.SetValue("dead_location", deadLocation);
                GameAnalytics.MissionFailed(missionData.LoseRewardSC(), missionData.LoseRewardHC, "player_dead");
				MainSingleton.PlayerData.NumKilledEnemies += GameStatistic.GetValueInt("killed_human_enemies");
				StorageManagerCached.Flush();
                break;

            case ResultConditionType.MissionFailed:
                rewards.AddForMission(missionData, false);
                GameStatistic.SetValue("mission_result", "MF");

                GameAnalytics.MissionFailed(missionData.LoseRewardSC(), missionData.LoseRewardHC, "objective_failed");
				MainSingleton.PlayerData.NumKilledEnemies += GameStatistic.GetValueInt("killed_human_enemies");
				StorageManagerCached.Flush();
                break;
        }
    }

    #endregion
}
