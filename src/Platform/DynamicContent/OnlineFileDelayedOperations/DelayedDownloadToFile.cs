/*
 * Fixes DelayedFunc to file downloads: the factory receives a finish callback and returns the
 * IDownloadToFile operation, and both progress values, the factory and the callback go unchanged
 * to the base constructor.
 */
using System;

using DownloadableContent.OnlineFileManager;

using Zenmetor.DownloadableFiles;

using Zenmetor.AsyncOperations;

namespace DownloadableContent.OnlineFileManager
{
    public class DelayedDownloadToFile : DelayedFunc<IDownloadToFile, IDownloadProgress, IDownloadToFileResult>, IDelayedDowloadToFile
    {
        public DelayedDownloadToFile( IDownloadProgress startingProgress, IDownloadProgress progressAfterCancel, Func<Action<IDownloadToFile>, IDownloadToFile> delayedOperationFactory, Action<IDownloadToFile> onOperationFinish) :
            base (startingProgress, progressAfterCancel, delayedOperationFactory, onOperationFinish)
        {}
    }
}
