/*
 * Shared operation for pack downloads. It turns the caller's typed finish callback into the base
 * callback by casting the shared operation, and it skips the call when no callback was given.
 */
using System;

namespace DynamicContent.SharedOperations
{
	public class SharedDownloadOperation: SharedOperation<ISharedPackDownload, ISharedPackDownloadQueueWrapper>, ISharedDownloadOperation
	{
		public SharedDownloadOperation(
			IOperationRefCounterFactory<ISharedPackDownload> refCounterFactory,
			ISharedOperationQueueItemFactory<ISharedPackDownload, ISharedPackDownloadQueueWrapper> sharedOperationQueueItemFactory,
			Action<ISharedDownloadOperation> operationFinishedCallback)
			: base(
				refCounterFactory, sharedOperationQueueItemFactory,
				sharedOperation =>
				{ if(operationFinishedCallback != null){ operationFinishedCallback(sharedOperation as ISharedDownloadOperation); } })
		{
		}
	}
}
