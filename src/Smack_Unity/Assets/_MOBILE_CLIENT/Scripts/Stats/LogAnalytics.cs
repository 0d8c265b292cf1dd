/*
 * Static analytics entry points for mission and balance results; the four logging methods have
 * empty bodies, so calls to them record nothing, and GetIdForRow returns the user id from the
 * analytics library's static GetUserID call.
 */
using UnityEngine;

public static class LogAnalytics
{
    public enum MissionResult
    {
        Success = 0,
        Fail = 1
    }

    public enum BlockingResult
    {
        Success = 0,
        FailurePlayerGetKilled = 1,
        FailureMissionObjectiveMissed = 2,
        Forfeit = 3
    }

    public static void BalanceGeneralLogInfo(MissionResult result)
    {
    }

    public static void BalanceDetailedLogInfo(BlockingResult result, int? SC, int? HC)
    {
    }

    public static void StartMission(MissionData mission)
    {
    }
    
    public static void BalanceTesterLogInfo(string action, string type, string name, int num, float sc, float hc, float energy)
    {
    }

    public static string GetIdForRow()
    {
        return Zenmetor.Kontagent.Kontagent.GetUserID();
    }
}
