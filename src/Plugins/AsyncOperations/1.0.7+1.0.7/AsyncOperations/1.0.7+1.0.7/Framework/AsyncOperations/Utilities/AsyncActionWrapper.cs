using System;

namespace Zenmetor.AsyncOperations.Utilities
{
	public class AsyncActionWrapper<TProgress, TOperation> : AsyncOperationWrapper<TOperation>, IAsyncAction<TProgress> where TOperation : IAsyncOperation
	{
		private Func<TOperation, TProgress> _getProgress;

		protected void Start(Func<Action<TOperation>, TOperation> operationFactory, Func<TOperation, TProgress> getProgress, Action<TOperation, bool> onOperationFinished, Action onFinish)
		{
			_getProgress = getProgress;
			StartOperation(operationFactory, onOperationFinished, onFinish);
		}

		public TProgress progress
		{
			get { return hasOperation ? _getProgress(operation) : default(TProgress); }
		}
	}
}
