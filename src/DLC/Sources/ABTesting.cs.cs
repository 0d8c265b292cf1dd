/*
 * Produces resolved A/B test values from an XML decision table that is fetched from a URL or taken
 * from a local copy. The constructor starts a remote file check. OnCheckFinish compares the remote
 * eTag with the local one and then either downloads into a memory stream, which is handled by
 * OnDownloadFinish, or reads the local copy. The local copy is an XML-serialized CachedFile under
 * the persistent data path, with a bundled Resources text asset as fallback. Every path ends in
 * OnFinish, which marks the operation finished and invokes the callback, with either result or
 * exception set.
 */
using Zenmetor.AsyncOperations;
using Zenmetor.DecisionTable;
using Zenmetor.DownloadableFiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DynamicContent
{
    /// <summary>
    /// Stored as XML by StorageManager: the raw table bytes plus the eTag they were downloaded
    /// with.
    /// </summary>
    [Serializable]
    public class CachedFile
    {
        public byte[] data;
        public string eTag;
    }
    
    public class ABTestingResult : IABTestingResult
    {
        public ABTestingResult(FileStatus? onlineStatus, IDictionary<string, string> resolvedValues)
        {
            this.onlineStatus = onlineStatus;
            this.resolvedValues = resolvedValues;
        }
        public FileStatus? onlineStatus { get; set; }
        public IDictionary<string, string> resolvedValues { get; set; }
    }

    public class ABTesting : IAsyncOperation, IABTesting, IAsyncFunc<IABTestingResult>
    {
        private string _url;
        private Action<IABTesting> _onFinish;
        private IFileCheck _filecheckOperation;
        private IDecisionTableSerializer _dtSerializer;
        private ISolver _dtSolver;
        private IParametersFactory _parametersFactory;
        private Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> _downloadToStreamFactory;
        private Stream _dataStream;
        private IDownloadToStream _downloadOperation;

        private string _filename = "ABTesting.xml";
        private string _cachePath;

        
        public ABTesting(string url,
                        Func<string,Action<IFileCheck>,IFileCheck> fileCheckFactory,
                        Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> downloadToStreamFactory,
                        IParametersFactory parametersFactory,
                        IDecisionTableSerializer dtSerializer,
                        ISolver dtSolver,
                        Action<IABTesting> onFinish)
        {
            _url = url;
            _onFinish = onFinish;
            _dtSerializer = dtSerializer;
            _dtSolver = dtSolver;
            _parametersFactory = parametersFactory;
            _downloadToStreamFactory = downloadToStreamFactory;
            // The check is the only work started here; any download is decided later in
            // OnCheckFinish.
            _filecheckOperation = fileCheckFactory(_url, OnCheckFinish);
            
        }

        private void OnCheckFinish(IFileCheck filecheck)
        {
            try
            {
                // Cleared so that Cancel no longer targets a check that has already completed.
                _filecheckOperation = null;
                if(filecheck.exception == null)
                {
                    _dataStream = new MemoryStream();
                    // Holds the cached eTag, or the marker "LoadedFromResources" when only the
                    // bundled asset exists, or null when neither can be read.
                    var localEtag = CheckLocalAvailability();
                    
                    if (filecheck.result.onlineStatus == FileStatus.Available)
                    {
                        // Downloads when nothing is local or the tags differ. For example, a
                        // cached tag "a1" against a remote "a2" takes this branch. With only the
                        // bundled asset, the marker is what gets compared.
                        if (localEtag == null || filecheck.result.eTag != localEtag)
                        {
                            _downloadOperation = _downloadToStreamFactory(_url, _dataStream, OnDownloadFinish);
                        }
                        else if (localEtag != null)
                        {
                            try
                            {
                                _dataStream = LoadFromCache();
                                result = new ABTestingResult(filecheck.result.onlineStatus, Resolve(_dataStream));
                                exception = null;
                                _dataStream.Dispose();
                                OnFinish();
                            }
                            catch
                            {
                                // If reading or resolving the local copy throws, a fresh download
                                // is tried instead of failing.
                                _downloadOperation = _downloadToStreamFactory(_url, _dataStream, OnDownloadFinish);
                            }
                            
                        }
                        else
                        {
                            throw new Exception("Failed to load ABTesting from the provided url and it cannot be found locally");
                        }
                    }
                    else
                    {
                        // When the remote file is not available, a local copy is the only source;
                        // without one the operation fails.
                        if (localEtag != null)
                        {
                            _dataStream = LoadFromCache();
                            result = new ABTestingResult(filecheck.result.onlineStatus, Resolve(_dataStream));
                            exception = null;
                            _dataStream.Dispose();
                            OnFinish();
                        }
                        else
                        {
                            throw new Exception("Failed to load ABTesting from the provided url and it cannot be found locally");
                        }
                    }
                }
                else
                {
                    // Rethrown so that a check failure goes through the shared catch below, which
                    // sets the exception and finishes.
                    throw filecheck.exception;
                }
            }
            catch(Exception e)
            {
                result = null;
                exception = e;
                if (_dataStream != null)
                    _dataStream.Dispose();
                OnFinish();
            }
        }

        string cachePath
        {
            get
            {
                // Computed once and reused by every cache read and write.
                if (_cachePath == null)
                {
                    _cachePath = Path.Combine(StorageManager.PersistentDataPath, _filename);
                }
                return _cachePath;
            }
        }

        private string CheckLocalAvailability()
        {
            try 
            {
                // Succeeds only if a previously cached XML file can be read. Any read or parse
                // error falls through to the bundled asset.
                var cachedFile = StorageManager.ReadXmlFromLocation<CachedFile>(cachePath);
                return cachedFile.eTag;
            }
            catch
            {
                try
                {
                    // If the asset is missing, the .bytes access throws and the inner catch
                    // returns null.
                    var data = UnityEngine.Resources.Load<UnityEngine.TextAsset>(_filename).bytes;
                    if (data != null)
                        return "LoadedFromResources";
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        private void CacheLocally(Stream stream, string eTag)
        {
            // Rewinds before copying and again afterwards, so Resolve can deserialize the same
            // stream from the start.
            stream.Seek(0, SeekOrigin.Begin);
            var data = new Byte[stream.Length];
            stream.Read(data, 0, (int)data.Length);
            stream.Seek(0, SeekOrigin.Begin);
            var cachedFile = new CachedFile();
            cachedFile.data = data;
            cachedFile.eTag = eTag;
            
            StorageManager.WriteXmlToLocation(cachePath, cachedFile);
        }

        private Stream LoadFromCache()
        {
            try 
            {
                var cachedFile = StorageManager.ReadXmlFromLocation<CachedFile>(cachePath);
                return new MemoryStream(cachedFile.data);
            }
            catch 
            {
                try
                {
                    return new MemoryStream(UnityEngine.Resources.Load<UnityEngine.TextAsset>(_filename).bytes);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Deserializes the table, builds solver parameters from the table's own options, and
        /// returns the solved key/value pairs.
        /// </summary>
        private Dictionary<string,string> Resolve(Stream stream)
        {
            var table = _dtSerializer.Deserialize(stream);
            return _dtSolver.Solve(table, _parametersFactory.Create(table.options));
        }

        private void OnDownloadFinish(IDownloadToStream downloadOperation)
        {
            try
            {
                _downloadOperation = null;
                if (downloadOperation.exception == null)
                {
                    if (downloadOperation.result.onlineStatus == FileStatus.Available)
                    {
                        // The downloaded bytes are cached with the server eTag before being
                        // resolved, so a later run with a matching tag can skip the download.
                        CacheLocally(_dataStream, downloadOperation.result.eTag);
                        result = new ABTestingResult(downloadOperation.result.onlineStatus, Resolve(_dataStream));
                        exception = null;
                    }
                    else
                    {
                        // A download that reports a status other than Available falls back to a
                        // local copy, as the check path does.
                        if (CheckLocalAvailability() != null)
                        {
                            _dataStream = LoadFromCache();
                            result = new ABTestingResult(downloadOperation.result.onlineStatus, Resolve(_dataStream));
                            exception = null;
                        }
                        else
                        {
                            throw new Exception("Failed to load ABTesting from the provided url and it cannot be found locally");
                        }
                    }
                }
                else
                {

                    throw downloadOperation.exception;
                }
            }
            catch(Exception e)
            {
                result = null;
                exception = e;
            }
            finally 
            {
                // Runs on success and on failure, so the stream is disposed and the callback fires
                // on every path.
                if (_dataStream != null)
                    _dataStream.Dispose();
                OnFinish();
            }

        }

        private void OnFinish()
        {
            // Set before the callback, so the callback sees the operation as finished.
            isFinished = true;
            if (_onFinish != null)
            {
                try
                {
                    // Exceptions thrown by the callback are swallowed. Clearing it afterwards
                    // means a repeated OnFinish cannot invoke it twice.
                    _onFinish(this);
                }
                catch
                {
                    
                }
                finally
                {
                    _onFinish = null;
                }
            }
        }
        #region IABTesting implementation
        public IABTestingResult result { get; private set; }
        #endregion
        #region IAsyncOperation implementation
        public bool isFinished { get; private set; }

        /// <summary>
        /// Forwards the cancel to whichever sub-operation is still pending; isFinished is left as
        /// it is.
        /// </summary>
        public void Cancel()
        {
            if (_filecheckOperation != null)
                _filecheckOperation.Cancel();
            if (_downloadOperation != null)
                _downloadOperation.Cancel();
        }

        /// <summary>
        /// Yields until OnFinish has run, so the operation can be waited on from a coroutine.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            while(!isFinished) yield return null;
        }
        #endregion
        #region IUnderlyingException implementation
        public Exception exception { get; private set; }
        #endregion
    }
}
