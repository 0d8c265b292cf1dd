/*
 * Reports one load-from-cache-or-download run as analytics events: the constructor sends START
 * with a comma-joined list of pack file names taken from the URLs, and Success or Failure later
 * sends the outcome with the same list, each event adding game data through DLCEventHelper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmetor.Platform;

namespace DynamicContent
{
    public class LoadFromCacheOrDownloadEvent: BaseKontagentEvent, ILoadFromCacheOrDownloadEvent
    {
        private string _csPacks;

        public LoadFromCacheOrDownloadEvent (IEnumerable<string> urls, IKontagentEventSender eventSender):base(eventSender)
        {
            var packs = new StringBuilder();
            foreach (var url in urls)
            {
                var filename = string.Empty;
                try
                {
                    // Takes the text from the last '/' onward, slash included, so
                    // "a/b/pack.unity3d" gives "/pack.unity3d"; a URL with no '/' makes Substring
                    // throw on index -1, and a null URL throws too, both caught and recorded as
                    // "FailedToParseUrl".
                    filename = url.Substring(url.LastIndexOf('/'));
                }
                catch
                {
                    filename = "FailedToParseUrl";
                }
                packs.Append(filename);
                packs.Append (", ");
            }

            // Drops the trailing ", " after the last name; with no URLs the builder is empty and
            // the pack list stays an empty string.
            if (packs.Length >= 2)
            {
                packs.Remove (packs.Length - 2, 2);
            }

            _csPacks = packs.ToString();
            
            var dictionary = presetDictionary;
            
            dictionary["packs"] = _csPacks;
            
            DLCEventHelper.AddGameDataToDictionary(dictionary);
            
            _eventSender.SendEvent("START", "DLC", "LOAD_FROM_CACHE_OR_DOWNLOAD", string.Empty, null, null, dictionary);
        }

        public void Success (Networking.InternetConnectionStatus network)
        {
            var dictionary = presetDictionary;
            
            DLCEventHelper.AddGameDataToDictionary(dictionary);

            dictionary["packs"] = _csPacks;
            
           _eventSender.SendEvent("SUCCESS", "DLC", "LOAD_FROM_CACHE_OR_DOWNLOAD", string.Empty, null, null, dictionary);
        }

        public void Failure (Exception exception, Networking.InternetConnectionStatus network)
        {
            var dictionary = presetDictionary;
            
            dictionary["packs"] = _csPacks;

            dictionary["network"] = Networking.connectionStatus.ToString();
            
            DLCEventHelper.AddGameDataToDictionary (dictionary);
            
            // The exact runtime type is compared, so only a plain AsyncOperationCancelledException
            // is reported as CANCELED; any other exception, including derived types, goes out as
            // FAILURE with its text.
            if ( exception.GetType() == typeof(Zenmetor.AsyncOperations.AsyncOperationCancelledException))
            {
                _eventSender.SendEvent("CANCELED", "DLC", "LOAD_FROM_CACHE_OR_DOWNLOAD", string.Empty, null, null, dictionary);
            }
            else
            {
                dictionary["exception"] = exception.ToString();
                _eventSender.SendEvent("FAILURE", "DLC", "LOAD_FROM_CACHE_OR_DOWNLOAD", string.Empty, null, null, dictionary);
            }
        }
    }
}
