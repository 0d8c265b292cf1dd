/*
 * Shared func wrapper whose result type equals the wrapped operation's result type.
 */
using System;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public class SharedFuncWrapper<TResult>: SharedFuncWrapper<TResult, TResult>
	{
		public SharedFuncWrapper(IAsyncFunc<TResult> operation, Action<ISharedOperationWrapper> onCancel)
			:base(operation, onCancel)
		{
		}

		public override TResult result
		{
			// A cancelled wrapper yields the type's default rather than the shared operation's
			// result.
			get { return _wasCancelled?default(TResult):_operation.result; }
		}
	}
}
