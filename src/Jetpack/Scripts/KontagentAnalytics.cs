/*
 * Starts a Kontagent session once and forwards events and revenue to it. Nothing is sent until
 * Init has run: LogEvent and TrackRevenue do nothing before that. LogEvent passes the name and the
 * three subtype strings through Utils.FixParam and forwards level, val and data unchanged.
 */
using System.Collections.Generic;
using Zenmetor.Kontagent;

public static class KontagentAnalytics
{
	public struct KontagentEvent
	{
		public string name;
		public string st1;
		public string st2;
		public string st3;
		public int? level;
		public int? val;
		public Dictionary<string, string> data;
	
		public KontagentEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
		{
			this.name = name;
			this.st1 = st1;
			this.st2 = st2;
			this.st3 = st3;
			this.level = level;
			this.val = val;
			this.data = data;
		}
	}
    private class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            SetLoggerName( "App.KontagentAnalytics" );
        }
    }
    public const int MAX_PARAM_LENGTH = 32;

    private const string KONTAGENT_API = "KONTAGENT_API_KEY";

    /// <summary>
    /// Set by Init and never cleared, so a second Init call does not start another session.
    /// </summary>
    private static bool _wasInited = false;

    public static void Init()
    {
        if (_wasInited) return;

        Kontagent.StartSession(KONTAGENT_API);

        _wasInited = true;
    }

    public static void LogEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
    {
        // Events logged before Init are dropped, not queued for later.
        if (!_wasInited) return;

        name = Utils.FixParam(name);
        st1 = Utils.FixParam(st1);
        st2 = Utils.FixParam(st2);
        st3 = Utils.FixParam(st3);

        Kontagent.LogEvent(name, st1, st2, st3, level, val, data);
    }

    public static void TrackRevenue(int realPriceUSCents)
    {
        if (!_wasInited) return;

        // The amount is forwarded unchanged, in US cents.
        Kontagent.RevenueTracking(realPriceUSCents);
    }
}
