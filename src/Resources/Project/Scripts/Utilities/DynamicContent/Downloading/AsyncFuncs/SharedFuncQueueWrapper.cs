/*
 * Queue wrapper for operations that have both progress and a result. Until an operation is
 * attached, or after a premature cancel, it reports fixed progress values and a null result.
 * Otherwise it forwards both values from the attached operation.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public abstract class SharedFuncQueueWrapper<TOperation, TProgress, TResult>: SharedOperationQueueWrapper<TOperation>, IAsyncFunc<TProgress, TResult>
		where TOperation: class, IAsyncFunc<TProgress, TResult>
		where TResult: class
	{
		private readonly TProgress _progressBeforeCancel;
		private readonly TProgress _progressAfterCancel;

		protected SharedFuncQueueWrapper(TProgress progressBeforeCancel, TProgress progressAfterCancel, Action<TOperation> onOperationFinishedCallback)
			: base(onOperationFinishedCallback)
		{
			_progressBeforeCancel = progressBeforeCancel;
			_progressAfterCancel = progressAfterCancel;
		}

		public TResult result
		{
			// The class constraint on TResult is what allows null here, both before attachment and
			// after a premature cancel.
			get { return Operation == null || WasCanceledPrematurely ? null : Operation.result; }
		}

		public TProgress progress
		{
			get { return WasCanceledPrematurely ? _progressAfterCancel : Operation == null ? _progressBeforeCancel : Operation.progress; }
		}
	}
}
