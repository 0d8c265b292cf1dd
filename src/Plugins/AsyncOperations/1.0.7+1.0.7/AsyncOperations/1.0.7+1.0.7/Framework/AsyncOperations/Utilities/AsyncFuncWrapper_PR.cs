using System;

namespace Zenmetor.AsyncOperations.Utilities
{
	public class AsyncFuncWrapper<TProgress, TResult, TOperation> : AsyncOperationWrapper<TOperation>, IAsyncFunc<TProgress, TResult> where TOperation : IAsyncOperation
	{
		private Func<TOperation, TResult> _getResult;
		private Func<TOperation, TProgress> _getProgress;

		protected void Start(Func<Action<TOperation>, TOperation> operationFactory, Func<TOperation, TResult> getResult, Func<TOperation, TProgress> getProgress, Action<TOperation, bool> onOperationFinished, Action onFinish)
		{
			_getResult = getResult;
			_getProgress = getProgress;
			StartOperation(operationFactory, onOperationFinished, onFinish);
		}

		protected override void ReadResult(TOperation finishedOperation)
		{
			result = _getResult(finishedOperation);
		}

		public TResult result { get; private set; }

		public TProgress progress
		{
			get { return hasOperation ? _getProgress(operation) : default(TProgress); }
		}
	}
}
