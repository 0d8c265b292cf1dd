/*
 * Shared operation for pack checks. It turns the caller's typed finish callback into the base
 * callback by casting the shared operation, and it skips the call when no callback was given.
 */
using System;

namespace DynamicContent.SharedOperations
{
	public class SharedCheckOperation: SharedOperation<ISharedPackCheck, ISharedPackCheckQueueWrapper>, ISharedCheckOperation
	{
		public SharedCheckOperation(
			IOperationRefCounterFactory<ISharedPackCheck> refCounterFactory,
			ISharedOperationQueueItemFactory<ISharedPackCheck, ISharedPackCheckQueueWrapper> sharedOperationQueueItemFactory,
			Action<ISharedCheckOperation> operationFinishedCallback)
			: base(
				refCounterFactory, sharedOperationQueueItemFactory,
				sharedOperation =>
				{ if(operationFinishedCallback != null){ operationFinishedCallback(sharedOperation as ISharedCheckOperation); } })
		{
		}
	}
}
