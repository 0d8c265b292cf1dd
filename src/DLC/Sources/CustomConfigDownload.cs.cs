/*
 * Keeps a local config file in step with a URL. If a file already exists at the local path, a
 * remote check compares eTags first; otherwise the file is downloaded directly. The eTag is kept
 * in a sidecar file next to the data. The outcome is reported only through result: onlineStatus
 * plus an isSuccessful flag. Every failure is turned into isSuccessful false with a null
 * onlineStatus, and exception is always left null. The config itself is the file on disk, not the
 * result.
 */
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


namespace DynamicContent
{

    public class CustomConfigDownloadResult : ICustomConfigDownloadResult
    {
        public CustomConfigDownloadResult(FileStatus? onlineStatus, bool isSuccessful)
        {
            this.onlineStatus = onlineStatus;
            this.isSuccessful = isSuccessful;
        }
        public FileStatus? onlineStatus { get; set; }
        public bool isSuccessful { get; set; }
    }


    public class CustomConfigDownload : IAsyncOperation, ICustomConfigDownload, IAsyncFunc<ICustomConfigDownloadResult>
    {
        private string _url;

        private string _localPath;

        private Action<ICustomConfigDownload> _onFinish;

        private IFileCheck _filecheckOperation;

        private IDownloadToStream _fileDownloadOperation; 
        private Stream _dataStream;
        private Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> _downloadToStreamFactory;

        public CustomConfigDownload(string url, string localPath, Action<ICustomConfigDownload> onFinish, Func<string,Action<IFileCheck>,IFileCheck> fileCheckFactory, Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> downloadToStreamFactory)
        {
            _url = url;
            _localPath = localPath;
            _onFinish = onFinish;
            _downloadToStreamFactory = downloadToStreamFactory;


            // Existence alone picks the path: with no local file there is nothing to compare, so
            // the check is skipped.
            if(StorageManager.ExistsAtLocation(localPath))
            {
                _filecheckOperation = fileCheckFactory(_url, OnCheckFinish);
            }
            else
            {
                _dataStream = new MemoryStream();
                _fileDownloadOperation = _downloadToStreamFactory(_url, _dataStream, OnDownloadFinish);
            }
        }

        string _tagPath
        {
            get
            {
                // For example, "settings.cfg" keeps its tag in "settings.cfg.tag".
                return _localPath+".tag";
            }
        }

        private string GetLocalEtag()
        {
            try {
                // A missing or unreadable tag gives null, which forces a download whenever the
                // remote file is available.
                return File.ReadAllText(_tagPath);
            }
            catch
            {
                return null;
            }
        }

        private void CacheLocally(Stream stream, string eTag)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var data = new Byte[stream.Length];
            stream.Read(data, 0, (int)data.Length);

            // Data is written before the tag, so if the data write throws, no new tag is recorded
            // for it.
            StorageManager.WriteToLocation(_localPath, data);
            File.WriteAllText(_tagPath, eTag);
        }

        private void OnCheckFinish(IFileCheck filecheck)
        {
            try
            {
                _filecheckOperation = null;
                if(filecheck.exception == null)
                {
                    var localEtag = GetLocalEtag();
                    if (filecheck.result.onlineStatus == FileStatus.Available) {
                        // The tags are compared as exact strings. A match means the local file is
                        // current and no download is made.
                        if(localEtag == null || filecheck.result.eTag != localEtag)
                        {
                            _dataStream = new MemoryStream();
                            _fileDownloadOperation = _downloadToStreamFactory(_url, _dataStream, OnDownloadFinish);
                        }
                        else if(localEtag != null)
                        {
                           result = new CustomConfigDownloadResult(filecheck.result.onlineStatus, true);
                           OnFinish();
                        }
                        else
                        {
                            throw new Exception("Unknown exception triggered");
                        }
                    }
                    else
                    {
                        // When the remote file is not available, an existing tag is taken as proof
                        // of a usable local file, and the operation succeeds with the reported
                        // online status.
                        if(localEtag != null)
                        {
                            result = new CustomConfigDownloadResult(filecheck.result.onlineStatus, true);
                            OnFinish();
                        }
                        else
                        {
                            throw new Exception("Failed to load config file");
                        }
                    }
                }
                else
                {
                    throw filecheck.exception;
                }
            }
            catch
            {
                // Check failures, including a rethrown check exception, end as isSuccessful false
                // rather than as an exception.
                result = new CustomConfigDownloadResult(null, false);
                exception = null;
                if(_dataStream != null)
                    _dataStream.Dispose();
                OnFinish();
            }
        }


        private void OnDownloadFinish(IDownloadToStream downloadOperation)
        {
            try
            {
                _fileDownloadOperation = null;
                if (downloadOperation.exception == null)
                {
                    // Unlike the check path, a download that is not Available has no local
                    // fallback and is reported as a failure.
                    if(downloadOperation.result.onlineStatus == FileStatus.Available)
                    {
                        CacheLocally(_dataStream, downloadOperation.result.eTag);
                        result = new CustomConfigDownloadResult(downloadOperation.result.onlineStatus, true);
                        exception = null;
                    }
                    else
                    {
                        throw new Exception("Custom Config Download Failed");
                    }
                }
                else
                {
                    throw downloadOperation.exception;
                }
            }
            catch
            {
                result = new CustomConfigDownloadResult(null, false);
                exception = null;
            }
            finally
            {
                if (_dataStream != null)
                    _dataStream.Dispose();
                // Runs on every path, so the stream is disposed and the callback fires once the
                // download ends.
                OnFinish();
            }
    
        }
        private void OnFinish()
        {
            // Same completion rule as elsewhere: mark finished first, swallow callback exceptions,
            // and clear the callback so it runs at most once.
            isFinished = true;
            if (_onFinish != null)
            {
                try
                {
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
        #region ICustomConfigDownload implementation
        public ICustomConfigDownloadResult result { get; private set; }
        #endregion
        #region IAsyncOperation implementation
        public bool isFinished { get; private set; }

        /// <summary>
        /// Cancels only the sub-operation still stored; each one is cleared when its own callback
        /// runs.
        /// </summary>
        public void Cancel()
        {
            if (_filecheckOperation != null)
                _filecheckOperation.Cancel();
            if (_fileDownloadOperation != null)
                _fileDownloadOperation.Cancel();
        }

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
