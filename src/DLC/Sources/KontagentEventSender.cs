/*
 * Forwards each event to two analytics loggers. The second logger gets a copy of the payload with
 * values typed as object. On systems whose language is not English, that copy also has its
 * exception value blanked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DynamicContent
{
    public class KontagentEventSender : IKontagentEventSender
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                LoggerSingleton<Logger>.SetLoggerName("App.DLC.Analitics.EventSender");
            }
        }

        public void SendEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
        {
            // ToDictionary makes a separate copy, so blanking the exception below does not touch
            // the data passed to the first logger.
            var zenmetorGAData = data.ToDictionary(k => k.Key, v => (object) v.Value);
            
            KontagentAnalytics.LogEvent(name, st1, st2, st3, level, val, data);
            if (Application.systemLanguage != SystemLanguage.English)
            {
                // This sets the key even when the payload had no exception entry, adding an empty
                // one.
                zenmetorGAData["exception"] = string.Empty;
            }
            // A null level or value is sent as 0.
            ZenmetorAnalytics.LogEvent(
                name,
                st1,
                st2,
                st3,
                level == null ? 0 : (int)level,
                val == null ? 0 : (int)val,
                zenmetorGAData);
        }
    }
}
