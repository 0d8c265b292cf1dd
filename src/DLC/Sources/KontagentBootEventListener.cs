/*
 * Sends analytics events for the stages of the DLC boot sequence and for pack downloads. Each
 * stage class sends a START event from its constructor and later SUCCESS or FAILURE from its
 * methods, all through one IKontagentEventSender. Each instance stamps every payload with its own
 * guid so the events can be matched. KontagentBootEventListener is the factory the boot code calls
 * to begin each stage. DLCEventHelper adds fields about the last played mission to pack-download
 * payloads.
 */
using System;
using System.Collections.Generic;
using Zenmetor;
using UnityEngine;

namespace DynamicContent
{
    public class BaseKontagentEvent
    {
        protected IKontagentEventSender _eventSender;

        protected BaseKontagentEvent(IKontagentEventSender eventSender)
        {
            _eventSender = eventSender;
        }

        /// <summary>
        /// Created lazily on first use and kept for the life of the instance, so START and the
        /// later outcome event carry the same guid.
        /// </summary>
        private Guid _guid;

        private string guid
        {
            get
            {
                if (_guid == Guid.Empty)
                {
                    _guid = Guid.NewGuid();
                }
                return _guid.ToString();
            }
        }

        /// <summary>
        /// Returns a new dictionary on each access, so callers must keep it in a local before
        /// adding keys; otherwise the added keys are lost.
        /// </summary>
        protected Dictionary<string, string> presetDictionary
        {
            get
            {
                var dict = new Dictionary<string, string>();
                dict["guid"] = guid;
                return dict;
            }
        }
    }

    public class ConfigEvent : BaseKontagentEvent, IConfigEvent
    {
        private string _name;

        public ConfigEvent(string name, IKontagentEventSender eventSender) : base(eventSender)
        {
            _name = name;
            var dict = presetDictionary;
            dict["name"] = _name;
            // The first three category arguments are fixed, so this stage is identified by the
            // name value and the guid.
            _eventSender.SendEvent("START", "DLC", "BOOT", "CONFIG", null, null, dict);
        }

        public void Success(string url, ConfigSource source, Zenmetor.DownloadableFiles.FileStatus status, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;
            dict["name"] = _name;
            dict["source"] = source.ToString();
            dict["online_status"] = status.ToString();
            dict["network"] = network.ToString();
            dict["url"] = url;
            _eventSender.SendEvent("SUCCESS", "DLC", "BOOT", "CONFIG", null, null, dict);
        }

        public void Fail(string url, Exception exception, Zenmetor.DownloadableFiles.FileStatus status, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;
            // A null exception is reported as an empty string. Otherwise it becomes type and
            // message joined with fixed prefixes, for example
            // "ExceptionType_System.TimeoutException_ExceptionMessage_timed out".
            string exceptionString = "";
            if (exception != null)
            {
                var exceptionType = exception.GetType();
                var exceptionMessage = exception.Message;
                exceptionString = String.Format("ExceptionType_{0}_ExceptionMessage_{1}", exceptionType.ToString(), exceptionMessage);
            }
            
            dict["name"] = _name;
            dict["exception"] = exceptionString;
            dict["online_status"] = status.ToString();
            dict["network"] = network.ToString();
            dict["url"] = url;
            _eventSender.SendEvent("FAILURE", "DLC", "BOOT", "CONFIG", null, null, dict);
        }
    }

    public class TransactionEvent : BaseKontagentEvent, ITransactionEvent
    {
        public TransactionEvent(bool updateABTesting, IKontagentEventSender eventSender) : base(eventSender)
        {
            // The payload here holds only the guid.
            _eventSender.SendEvent("START", "DLC", "BOOT", "TRANSACTION", null, null, presetDictionary);
        }

        public void Success()
        {
            _eventSender.SendEvent("SUCCESS", "DLC", "BOOT", "TRANSACTION", null, null, presetDictionary);
        }

        public void Fail(Exception exception)
        {
            var dict = presetDictionary;
            // Unlike ConfigEvent.Fail, this calls ToString on the exception directly, so it must
            // not be null. This rule also holds for the other stage Fail methods below.
            dict["exception"] = exception.ToString();
            _eventSender.SendEvent("FAILURE", "DLC", "BOOT", "TRANSACTION", null, null, dict);
        }
    }

    public class ForcedUpdateEvent : BaseKontagentEvent, IForcedUpdateEvent
    {
        private readonly string _url;

        public ForcedUpdateEvent(string url, IKontagentEventSender eventSender) : base(eventSender)
        {
            _url = url;
            _eventSender = eventSender;
            var dict = presetDictionary;
            dict["url"] = _url;
            // Only the URL and guid go with START. The result and network status are added on
            // Success or Fail.
            _eventSender.SendEvent("START", "DLC", "BOOT", "FORCEDUPDATE", null, null, dict);
        }

        public void Success(ForcedUpdateStatus result, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;

            dict["url"] = _url;
            dict["result"] = result.ToString();
            dict["network"] = network.ToString();
            _eventSender.SendEvent("SUCCESS", "DLC", "BOOT", "FORCEDUPDATE", null, null, dict);
        }

        public void Fail(Exception exception, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;

            dict["url"] = _url;
            dict["exception"] = exception.ToString();
            dict["network"] = network.ToString();
            _eventSender.SendEvent("FAILURE", "DLC", "BOOT", "FORCEDUPDATE", null, null, dict);
        }
    }

    public class IndexPackEvent : BaseKontagentEvent, IIndexPackEvent
    {
        public IndexPackEvent(IKontagentEventSender eventSender) : base(eventSender)
        {
            var dict = presetDictionary;
            _eventSender.SendEvent("START", "DLC", "BOOT", "INDEXPACK", null, null, dict);
        }

        public void Success(string url)
        {
            var dict = presetDictionary;

            dict["url"] = url;
            _eventSender.SendEvent("SUCCESS", "DLC", "BOOT", "INDEXPACK", null, null, dict);
        }

        public void Fail(string url, Exception exception, Zenmetor.DownloadableFiles.FileStatus onlineStatus, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;

            dict["url"] = url;
            dict["exception"] = exception.ToString();
            dict["status"] = onlineStatus.ToString();
            dict["network"] = network.ToString();
            _eventSender.SendEvent("FAILURE", "DLC", "BOOT", "INDEXPACK", null, null, dict);
        }
    }
    
    public class ABTestingEvent : BaseKontagentEvent, IABTestingEvent
    {
        private string _url;

        public ABTestingEvent(string url, IKontagentEventSender eventSender) : base(eventSender)
        {
            _url = url;
            var dict = presetDictionary;
            dict["url"] = _url;
            _eventSender.SendEvent("START", "DLC", "BOOT", "ABTESTING", null, null, dict);
        }

        public void Success(ABTestingSource source, Zenmetor.DownloadableFiles.FileStatus status, Zenmetor.Platform.Networking.InternetConnectionStatus network, string variant_id)
        {
            var dict = presetDictionary;
            dict["url"] = _url;
            dict["source"] = source.ToString();
            dict["online_status"] = status.ToString();
            dict["network"] = network.ToString();
            // variant_id is passed through as given and may be null.
            dict["variant_id"] = variant_id;
            _eventSender.SendEvent("SUCCESS", "DLC", "BOOT", "ABTESTING", null, null, dict);
        }

        public void Fail(Exception exception, Zenmetor.DownloadableFiles.FileStatus status, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;
            dict["url"] = _url;
            dict["exception"] = exception.ToString();
            dict["network"] = network.ToString();
            dict["online_status"] = status.ToString();
            _eventSender.SendEvent("FAILURE", "DLC", "BOOT", "ABTESTING", null, null, dict);
        }
    }
    
    public class KontagentBootEventListener : IBootEventListener
    {
        private IKontagentEventSender _sender;

        public KontagentBootEventListener(IKontagentEventSender sender)
        {
            _sender = sender;
        }
        
        /// <summary>
        /// Each call creates a new event object, so every stage instance has its own guid.
        /// </summary>
        public ITransactionEvent TransactionStarted(bool doABUpdate)
        {
            return new TransactionEvent(doABUpdate, _sender);
        }

        public IConfigEvent ConfigDownloadStarted(string name)
        {
            return new ConfigEvent(name, _sender);
        }

        public IForcedUpdateEvent ForcedUpdateEvent(string url)
        {
            return new ForcedUpdateEvent(url, _sender);
        }

        public IIndexPackEvent IndexPackEvent()
        {
            return new IndexPackEvent(_sender);
        }

        public IABTestingEvent ABTestingEvent(string url)
        {
            return new ABTestingEvent(url, _sender);
        }
    }
    public static class DLCEventHelper
    {
        public static void AddGameDataToDictionary(IDictionary<string, string> dictionary)
        {
            // The three mission fields are read once and reused for both the tier/mt keys and the
            // derived mission id.
            var lastTier = GameStatisticAnalytics.LastPlayedMissionTier;
            var lastMissionType = GameStatisticAnalytics.LastPlayedMissionType;
            var lastMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;

            // With no last played mission, the mission id is an empty string instead of a computed
            // one.
            string lastMissionId = GameStatisticAnalytics.LastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastTier, lastMissionType, lastMissionCounter, GameStatisticAnalytics.LastPlayedHeroicMission) : String.Empty;
            // The int cast drops any fractional part, so 125.7 would be sent as "125".
            var totalTimeInGameInt = (int) GameStatisticAnalytics.TotalTimeInGame;
            var totalTimeInGameString = totalTimeInGameInt.ToString();
            
            // tig and ttig always carry the same value.
            dictionary["tig"] = totalTimeInGameString;
            dictionary["ttig"] = totalTimeInGameString;
            dictionary["tier"] = lastTier;
            dictionary["mt"] = lastMissionType;
            dictionary["mid"] = lastMissionId;
        }
    }

    public class DownloadPackEvent : BaseKontagentEvent, IDownloadPackEvent
    {
        private string _url;

        public DownloadPackEvent(string url, IKontagentEventSender eventSender) : base(eventSender)
        {
            _url = url;
            var dict = presetDictionary;
            dict["url"] = _url;
            DLCEventHelper.AddGameDataToDictionary(dict);
            // Pack downloads use their own second category and leave the third empty, unlike the
            // boot stages.
            _eventSender.SendEvent("START", "DLC", "PACK_DOWNLOAD", String.Empty, null, null, dict);
        }

        public void Success(Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;
            DLCEventHelper.AddGameDataToDictionary(dict);
            dict["url"] = _url;
            _eventSender.SendEvent("SUCCESS", "DLC", "PACK_DOWNLOAD", String.Empty, null, null, dict);
        }

        public void Failure(Exception exception, Zenmetor.Platform.Networking.InternetConnectionStatus network)
        {
            var dict = presetDictionary;
            dict["url"] = _url;
            // The network value is read from the static connection status, not from the parameter.
            dict["network"] = Zenmetor.Platform.Networking.connectionStatus.ToString();
            DLCEventHelper.AddGameDataToDictionary(dict);
            // Only the exact cancellation type counts as CANCELED; a subclass would be reported as
            // FAILURE. Cancelled events carry no exception key.
            if (exception.GetType() == typeof(Zenmetor.AsyncOperations.AsyncOperationCancelledException))
            {
                _eventSender.SendEvent("CANCELED", "DLC", "PACK_DOWNLOAD", String.Empty, null, null, dict);
            }
            else
            {
                dict["exception"] = exception.ToString();;
                _eventSender.SendEvent("FAILURE", "DLC", "PACK_DOWNLOAD", String.Empty, null, null, dict);
            }            
        }
    }
}
