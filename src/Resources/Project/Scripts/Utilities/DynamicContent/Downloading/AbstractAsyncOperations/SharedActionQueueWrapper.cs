/*
 * Adds a progress value to the queue wrapper for action operations. It reports a fixed value after
 * a premature cancel and another fixed value while no operation is attached. Otherwise it reports
 * the attached operation's own progress.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public abstract class SharedActionQueueWrapper<TOperation, TProgress>: SharedOperationQueueWrapper<TOperation>, IAsyncAction<TProgress>
		where TOperation: class, IAsyncAction<TProgress>
	{
		private readonly TProgress _progressBeforeCancel;
		private readonly TProgress _progressAfterCancel;

		protected SharedActionQueueWrapper(TProgress progressBeforeCancel, TProgress progressAfterCancel, Action<TOperation> onOperationFinishedCallback)
			: base(onOperationFinishedCallback)
		{
			_progressBeforeCancel = progressBeforeCancel;
			_progressAfterCancel = progressAfterCancel;
		}

		public TProgress progress
		{
			// The cancel check comes first, so a cancelled wrapper keeps the after-cancel value
			// even once an operation is attached.
			get { return WasCanceledPrematurely ? _progressAfterCancel : Operation == null ? _progressBeforeCancel : Operation.progress; }
		}
	}
}
