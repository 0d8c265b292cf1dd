/*
 * Times out pending web downloads while the connection stays lost: AddDownload and
 * DownloadFinished keep the pending list, and a coroutine started in the constructor checks it
 * once per timeout interval, calling Timeout on all of them once reachability has been false for
 * longer than that interval.
 */
using System.Collections;
using System.Collections.Generic;

using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles.HttpWebRequestImplementation;

using UnityEngine;

namespace DynamicContent
{
    public class WebRequestDownloadManager
    {
        private float _timeout;
        
        /// <summary>
        /// Starts false with a change time of zero, so until reachability is first reported as
        /// true, pending downloads count as offline since startup.
        /// </summary>
        private bool _isInternetReachable;
        
        private float _lastTimeReachabilityChanged;
        
        private List <IWebRequestDownload> _downloadList = new List<IWebRequestDownload>();
        
        public WebRequestDownloadManager (float timeout, ICoroutineStarter coroutineStarter)
        {
            _timeout = timeout;
            coroutineStarter.StartCoroutine(InternetTimeoutRoutine());
        }
        
        private IEnumerator InternetTimeoutRoutine ()
        {
            while (true)
            {
                // With a 10 second timeout and the link lost at 100 s, a check at 105 s waits
                // because 5 is not over 10, and the one at 115 s times out every pending download;
                // the real delay lies between one and two timeouts.
                if (!_isInternetReachable && Time.realtimeSinceStartup - _lastTimeReachabilityChanged > _timeout && _downloadList.Count != 0)
                {
                    // Copies and clears first so that Timeout handlers calling DownloadFinished or
                    // AddDownload do not alter the list being enumerated.
                    var tempList = new List<IWebRequestDownload>(_downloadList);
                    _downloadList.Clear();
                    
                    foreach (var download in tempList)
                    {
                        download.Timeout();
                    }
                }
                
                yield return new WaitForSeconds (_timeout);
            }
        }

        public void InternetReachabilityChanged (bool isReachable)
        {
            _isInternetReachable = isReachable;
            _lastTimeReachabilityChanged = Time.realtimeSinceStartup;
        }

        public void AddDownload (IWebRequestDownload download)
        {
            _downloadList.Add (download);
        }

        public void DownloadFinished ( IWebRequestDownload download)
        {

            if (_downloadList.Contains (download))
            {
                _downloadList.Remove (download);
            }
        }
    }
}
