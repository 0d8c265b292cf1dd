/*
 * Fixes DelayedFunc to downloads into a stream, passing the starting progress, the progress after
 * cancel, the operation factory and the finish callback unchanged to the base constructor, adding
 * no behaviour of its own.
 */
using System;

using DownloadableContent.OnlineFileManager;

using Zenmetor.DownloadableFiles;

using Zenmetor.AsyncOperations;

namespace DownloadableContent.OnlineFileManager
{
    public class DelayedDownloadToStream : DelayedFunc<IDownloadToStream, IDownloadProgress, IDownloadToStreamResult>, IDelayedDownloadToStream
    {
        public DelayedDownloadToStream( IDownloadProgress startingProgress, IDownloadProgress progressAfterCancel, Func<Action<IDownloadToStream>, IDownloadToStream> delayedOperationFactory, Action<IDownloadToStream> onOperationFinish) :
        base (startingProgress, progressAfterCancel, delayedOperationFactory, onOperationFinish)
        {}
    }
}
