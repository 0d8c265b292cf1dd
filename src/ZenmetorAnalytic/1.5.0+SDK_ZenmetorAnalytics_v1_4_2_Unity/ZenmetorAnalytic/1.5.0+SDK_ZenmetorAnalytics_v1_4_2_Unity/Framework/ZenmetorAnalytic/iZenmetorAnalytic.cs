/*
 * Declares an analytics logger: generic events with three strings, a level and a value, optionally
 * with extra data, plus typed events for purchases, tutorial steps, mission results and currency
 * spent or gained. Four of the five typed calls end with the same context of mission id, mission
 * type, tier, HC and SC balances, seconds in game and a userData dictionary; the tutorial call
 * keeps only the last two.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic
{
	public interface IZenmetorAnalytic
	{
		void LogEvent(string name, string st1, string st2, string st3, int level, int val);
		void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, object> data);

		string GetUserID();

		void SetHeartbeatPeriod (int seconds);
		/// <summary>
		/// Price is passed in whole US cents as an Int32, so a price of 4.99 is sent as 499.
		/// </summary>
		void LogIAP (Int32 PriceInUSCents, string productId, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string,object> userData); // Sends a custom IAP event
		void LogTutorialStepComplete(string stepName, int stepNumber, Int32 secondsInGame, Dictionary<string,object> userData);
		void LogMissionResolution(MissionResolution resolution, string failureReason, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string,object> userData);
		void LogCurrencySink(Int32 cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string,object> userData);
		void LogCurrencySource(Int32 cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string,object> userData);

	}
}
