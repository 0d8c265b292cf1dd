using System;
using System.Collections.Generic;

namespace Zenmetor.ZenmetorAnalytic
{
	/// <summary>
	/// The analytics client of Android builds: each event, with its fields, goes to the analytics library's Java side,
	/// which streams it; the user id is the one that library keeps.
	/// </summary>
	public class AnalyticsClientAndroid : IZenmetorAnalytic
	{
		public void LogEvent(string name, string st1, string st2, string st3, int level, int val)
		{
			LogEvent(name, st1, st2, st3, level, val, null);
		}

		public void LogEvent(string name, string st1, string st2, string st3, int level, int val, Dictionary<string, object> data)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["name"] = name;
			fields["st1"] = st1;
			fields["st2"] = st2;
			fields["st3"] = st3;
			fields["level"] = level;
			fields["val"] = val;
			Send("EVENT", fields, data);
		}

		public string GetUserID()
		{
			return AnalyticsJava.GetUserID();
		}

		public void SetHeartbeatPeriod(int seconds)
		{
			AnalyticsJava.SetHeartbeatPeriod(seconds);
		}

		public void LogIAP(Int32 PriceInUSCents, string productId, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string, object> userData)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["price_us_cents"] = PriceInUSCents;
			fields["product_id"] = productId;
			AddMission(fields, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame);
			Send("IAP", fields, userData);
		}

		public void LogTutorialStepComplete(string stepName, int stepNumber, Int32 secondsInGame, Dictionary<string, object> userData)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["step_name"] = stepName;
			fields["step_number"] = stepNumber;
			fields["seconds_in_game"] = secondsInGame;
			Send("TUTORIAL_STEP_COMPLETE", fields, userData);
		}

		public void LogMissionResolution(MissionResolution resolution, string failureReason, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string, object> userData)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["resolution"] = resolution.ToString();
			fields["failure_reason"] = failureReason;
			AddMission(fields, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame);
			Send(resolution.ToString(), fields, userData);
		}

		public void LogCurrencySink(Int32 cost, CurrencySinkType currency, string thirdCurrencyName, string item, string itemCategory, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string, object> userData)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["cost"] = cost;
			fields["currency"] = currency.ToString();
			fields["third_currency_name"] = thirdCurrencyName;
			fields["item"] = item;
			fields["item_category"] = itemCategory;
			AddMission(fields, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame);
			Send(currency.ToString(), fields, userData);
		}

		public void LogCurrencySource(Int32 cost, CurrencySourceType currency, string thirdCurrencyName, string source, string sourceType, string missionId, string missionType, string tier, Int32 HCBalance, Int32 SCBalance, int secondsInGame, Dictionary<string, object> userData)
		{
			Dictionary<string, object> fields = new Dictionary<string, object>();
			fields["amount"] = cost;
			fields["currency"] = currency.ToString();
			fields["third_currency_name"] = thirdCurrencyName;
			fields["source"] = source;
			fields["source_type"] = sourceType;
			AddMission(fields, missionId, missionType, tier, HCBalance, SCBalance, secondsInGame);
			Send(currency.ToString(), fields, userData);
		}

		private static void AddMission(Dictionary<string, object> fields, string missionId, string missionType, string tier, int hcBalance, int scBalance, int secondsInGame)
		{
			fields["mission_id"] = missionId;
			fields["mission_type"] = missionType;
			fields["tier"] = tier;
			fields["hc_balance"] = hcBalance;
			fields["sc_balance"] = scBalance;
			fields["seconds_in_game"] = secondsInGame;
		}

		// The user data goes under its own keys, after the event's fields.
		private static void Send(string eventType, Dictionary<string, object> fields, Dictionary<string, object> userData)
		{
			if (userData != null)
			{
				foreach (KeyValuePair<string, object> pair in userData)
				{
					if (!fields.ContainsKey(pair.Key))
					{
						fields[pair.Key] = pair.Value;
					}
				}
			}
			AnalyticsJava.Send(eventType, fields);
		}
	}
}
