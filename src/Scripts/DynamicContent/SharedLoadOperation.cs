/*
 * A shared load operation that queues load requests through the base SharedOperation and reports
 * its completion typed as ISharedLoadOperationInternal.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
    namespace SharedOperations
    {
        public class SharedLoadOperationInternal : SharedOperation<IAsyncFunc<IProgress, IPack>, ISharedPackLoadQueueWrapper>, ISharedLoadOperationInternal
        {
            /// <summary>
            /// Adapts the base callback, typed on ISharedOperation, to ISharedLoadOperationInternal
            /// with an as-cast. A null callback is tolerated, and then nothing is called.
            /// </summary>
            public SharedLoadOperationInternal(IOperationRefCounterFactory<IAsyncFunc<IProgress, IPack>> refCounterFactory, ISharedOperationQueueItemFactory<IAsyncFunc<IProgress, IPack>, ISharedPackLoadQueueWrapper> sharedOperationQueueItemFactory, Action<ISharedLoadOperationInternal> operationFinishedCallback) : base(refCounterFactory, sharedOperationQueueItemFactory, (ISharedOperation<IAsyncFunc<IProgress, IPack>> sharedOperation) =>
            {
                if(operationFinishedCallback != null)
                {
                    operationFinishedCallback(sharedOperation as ISharedLoadOperationInternal);
                }
            })
            {
            }
        }
    }
}
