using System;
using System.Collections;

namespace Zenmetor.AsyncOperations.Utilities
{
	// Runs one inner operation and finishes when it does: the subclass reads what it needs from the finished
	// operation in onOperationFinished (an exception thrown there becomes this operation's exception), then onFinish
	// is called once.
	public class AsyncOperationWrapper<TOperation> : IAsyncOperation where TOperation : IAsyncOperation
	{
		private TOperation _operation;
		private Action<TOperation, bool> _onOperationFinished;
		private Action _onFinish;
		private bool _hasOperation;
		private bool _wasCancelled;

		protected TOperation operation
		{
			get { return _operation; }
		}

		protected bool hasOperation
		{
			get { return _hasOperation; }
		}

		protected void StartOperation(Func<Action<TOperation>, TOperation> operationFactory, Action<TOperation, bool> onOperationFinished, Action onFinish)
		{
			_onOperationFinished = onOperationFinished;
			_onFinish = onFinish;
			try
			{
				TOperation started = operationFactory(OnOperationFinished);
				if (!isFinished)
				{
					_operation = started;
					_hasOperation = started != null;
				}
			}
			catch (Exception e)
			{
				Finish(e);
			}
		}

		protected virtual void ReadResult(TOperation finishedOperation)
		{
		}

		private void OnOperationFinished(TOperation finishedOperation)
		{
			if (isFinished)
			{
				return;
			}
			_operation = finishedOperation;
			_hasOperation = finishedOperation != null;
			Exception error = null;
			try
			{
				if (_onOperationFinished != null)
				{
					_onOperationFinished(finishedOperation, _wasCancelled);
				}
				ReadResult(finishedOperation);
			}
			catch (Exception e)
			{
				error = e;
			}
			if (error == null && _wasCancelled)
			{
				error = new AsyncOperationCancelledException();
			}
			Finish(error);
		}

		private void Finish(Exception error)
		{
			exception = error;
			isFinished = true;
			Action onFinish = _onFinish;
			_onFinish = null;
			_onOperationFinished = null;
			if (onFinish != null)
			{
				onFinish();
			}
		}

		public bool isFinished { get; private set; }

		public Exception exception { get; private set; }

		public void Cancel()
		{
			if (!isFinished && !_wasCancelled)
			{
				_wasCancelled = true;
				if (_hasOperation)
				{
					_operation.Cancel();
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return null;
			}
		}
	}
}
