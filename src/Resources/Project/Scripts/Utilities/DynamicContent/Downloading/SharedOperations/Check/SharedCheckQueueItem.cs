/*
 * Queue item for a shared pack check, exposing a result but no progress.
 */
using System;

namespace DynamicContent.SharedOperations
{
	public class SharedCheckQueueItem: SharedFuncQueueWrapper<ISharedPackCheck, ISharedPackCheckResult>, ISharedPackCheck, ISharedPackCheckQueueWrapper
	{
		public SharedCheckQueueItem(Action<ISharedPackCheck> onOperationFinishedCallback)
			:base(onOperationFinishedCallback)
		{
		}
	}
}
