using System;

namespace Zenmetor.AsyncOperations.Utilities
{
	public class AsyncFuncWrapper<TResult, TOperation> : AsyncOperationWrapper<TOperation>, IAsyncFunc<TResult> where TOperation : IAsyncOperation
	{
		private Func<TOperation, TResult> _getResult;

		protected void Start(Func<Action<TOperation>, TOperation> operationFactory, Func<TOperation, TResult> getResult, Action<TOperation, bool> onOperationFinished, Action onFinish)
		{
			_getResult = getResult;
			StartOperation(operationFactory, onOperationFinished, onFinish);
		}

		protected override void ReadResult(TOperation finishedOperation)
		{
			result = _getResult(finishedOperation);
		}

		public TResult result { get; private set; }
	}
}
