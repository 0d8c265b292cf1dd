/*
 * Binds one remote URL to a local file path and a tag file path, and hands all three to injected
 * factories that build the actual check and download operations. Check and Download each return
 * the operation the factory creates and pass the caller's onFinish callback straight through.
 */
using System;
using Zenmetor.AsyncOperations.Coroutines;

namespace DynamicContent
{
    public class ETaggedFile : IETaggedFile
    {
        string _url;
        string _localPath;
        string _tagPath;
        Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> _checkFactory;
        Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> _downloadFactory;
        /// <summary>
        /// tagPath is only handed to the factories; it has no public getter.
        /// </summary>
        public ETaggedFile(string url, string localPath, string tagPath, Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> checkFactory, Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> downloadFactory)
        {
            _url = url;
            _localPath = localPath;
            _tagPath = tagPath;
            _checkFactory = checkFactory;
            _downloadFactory = downloadFactory;
        }
        #region IETaggedFile implementation
        public IETaggedFileCheck Check(Action<IETaggedFileCheck> onFinish)
        {
            return _checkFactory(_url, _localPath, _tagPath, onFinish);
        }
        public IETaggedFileDownload Download(Action<IETaggedFileDownload> onFinish)
        {
            return _downloadFactory(_url, _localPath, _tagPath, onFinish);
        }
        public string url { get { return _url; } }
        public string localPath { get { return _localPath; } }
        #endregion
    }
}
