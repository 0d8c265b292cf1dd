/*
 * Queue wrapper for result-only operations. It returns null until an operation is attached or
 * after a premature cancel, and otherwise returns the attached operation's result.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public abstract class SharedFuncQueueWrapper<TOperation, TResult>: SharedOperationQueueWrapper<TOperation>, IAsyncFunc<TResult>
		where TOperation: class, IAsyncFunc<TResult>
		where TResult: class
	{
		protected SharedFuncQueueWrapper(Action<TOperation> onOperationFinishedCallback)
			: base(onOperationFinishedCallback)
		{
		}

		public TResult result
		{
			get { return Operation == null || WasCanceledPrematurely ? null : Operation.result; }
		}
	}
}
