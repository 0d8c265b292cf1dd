/*
 * Queue item for a pack load. It only fixes the generic arguments of SharedFuncQueueWrapper and
 * passes the progress values and the finish callback on to it.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
    public class SharedLoadQueueItem : SharedFuncQueueWrapper<IAsyncFunc<IProgress, IPack>, IProgress, IPack>, ISharedPackLoad, ISharedPackLoadQueueWrapper
    {
        public SharedLoadQueueItem(IProgress progressBeforeCancel, IProgress progressIfCancelled, Action<IAsyncFunc<IProgress, IPack>> onOperationFinishedCallback)
            : base(progressBeforeCancel, progressIfCancelled, onOperationFinishedCallback)
        {
        }
    }
}
