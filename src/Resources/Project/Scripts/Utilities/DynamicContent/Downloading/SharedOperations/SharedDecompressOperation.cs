/*
 * Shared operation for pack decompression. It turns the caller's typed finish callback into the
 * base callback by casting the shared operation, and it skips the call when no callback was given.
 */
using System;

namespace DynamicContent.SharedOperations
{
	public class SharedDecompressOperation: SharedOperation<ISharedPackDecompress, ISharedPackDecompressQueueWrapper>, ISharedDecompressOperation
	{
		public SharedDecompressOperation(
			IOperationRefCounterFactory<ISharedPackDecompress> refCounterFactory,
			ISharedOperationQueueItemFactory<ISharedPackDecompress, ISharedPackDecompressQueueWrapper> sharedOperationQueueItemFactory,
			Action<ISharedDecompressOperation> operationFinishedCallback)
			: base(
				refCounterFactory, sharedOperationQueueItemFactory,
				sharedOperation =>
				{ if(operationFinishedCallback != null){ operationFinishedCallback(sharedOperation as ISharedDecompressOperation); } })
		{
		}
	}
}
