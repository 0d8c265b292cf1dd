/*
 * Sends analytics events for loading one region: START with the region name when constructed, then
 * SUCCESS or FAILURE from the matching method, both adding the current connection status and game
 * data, and FAILURE also the exception text.
 */
using System;

using Zenmetor.Platform;

namespace DynamicContent
{
    public class LoadRegionEvent: BaseKontagentEvent, ILoadRegionEvent
    {
        public LoadRegionEvent (string regionToBeLoaded, IKontagentEventSender eventSender):base(eventSender)
        {
            // Only the START event sets the region key here; the later events set the network
            // status instead.
            var dictionary = presetDictionary;
            
            dictionary["region"] = regionToBeLoaded;
            
            DLCEventHelper.AddGameDataToDictionary(dictionary);
            
            _eventSender.SendEvent("START", "DLC", "REGION_LOAD", string.Empty, null, null, dictionary);
        }

        public void Success ()
        {
            var dictionary = presetDictionary;

            dictionary["network"] = Networking.connectionStatus.ToString();
            
            DLCEventHelper.AddGameDataToDictionary (dictionary);
            
            _eventSender.SendEvent("SUCCESS", "DLC", "REGION_LOAD", string.Empty, null, null, dictionary);
        }

        public void Failure (Exception exception)
        {
            var dictionary = presetDictionary;

            dictionary["network"] = Networking.connectionStatus.ToString();

            // Exception.ToString includes the exception type, message and stack trace, not just
            // the message.
            dictionary["exception"] = exception.ToString();

            DLCEventHelper.AddGameDataToDictionary (dictionary);

            _eventSender.SendEvent("FAILURE", "DLC", "REGION_LOAD", string.Empty, null, null, dictionary);
        }
    }
}
