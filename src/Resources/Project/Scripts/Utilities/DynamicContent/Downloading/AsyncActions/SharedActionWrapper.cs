/*
 * Shared action wrapper whose progress type equals the wrapped action's progress type, so progress
 * passes through unchanged.
 */
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public class SharedActionWrapper<TProgress>: SharedActionWrapper<TProgress, TProgress>
	{
		public SharedActionWrapper(IAsyncAction<TProgress> action, System.Action<ISharedOperationWrapper> onCancel)
			:base(action, onCancel)
		{
		}

		public override TProgress progress
		{
			// Reads the wrapped action directly, even after this wrapper was cancelled.
			get { return _operation.progress; }
		}
	}
}
