/*
 * Fixes DelayedFunc to file checks, passing only an operation factory and a finish callback to the
 * base and adding no behaviour of its own.
 */
using Zenmetor.DownloadableFiles;

using System;

using Zenmetor.AsyncOperations;

namespace DownloadableContent.OnlineFileManager
{
    public class DelayedFileCheck : DelayedFunc<IFileCheck, IFileCheckResult>, IDelayedFileCheck
    {
        public DelayedFileCheck (Func<Action<IFileCheck>, IFileCheck> delayedOperationFactory, Action<IFileCheck> onOperationFinish) : base (delayedOperationFactory, onOperationFinish)
        {
        }
    }
}
