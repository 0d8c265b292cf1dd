/*
 * Restarts a download-to-file operation, up to a fixed count, each time it ends by cancellation.
 * Each operation comes from the factory with OnRunningOperationFinished as its finish callback.
 * That handler either starts a new operation or records the finished one and reports this wrapper
 * to the caller. Status and results come from the current operation.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;

namespace DownloadableContent
{
	public class RestartingDownloadToFile: IDownloadToFile, ITransactionalDownloadToFile
	{
		private readonly int _maxRestart;
		private readonly DynamicContent.SharedOperations.OperationFactory<ITransactionalDownloadToFile> _factory;
		private readonly Action<ITransactionalDownloadToFile> _onFinish;
		private int _restartCount;
		private ITransactionalDownloadToFile _runningOperation;

		public RestartingDownloadToFile(
			int maxRestart, DynamicContent.SharedOperations.OperationFactory<ITransactionalDownloadToFile> factory,
			Action<ITransactionalDownloadToFile> onFinish)
		{
			_maxRestart = maxRestart;
			_factory = factory;
			_onFinish = onFinish ?? delegate { };

			var operation = _factory(OnRunningOperationFinished);
			// If the operation finished during the factory call, its callback already set the
			// current operation, possibly to a restarted one, and assigning here would overwrite
			// that.
			if (!operation.isFinished)
				_runningOperation = operation;
		}

		private void OnRunningOperationFinished(ITransactionalDownloadToFile finishedOperation)
		{
			// Only the exact cancellation exception type triggers a restart; with a maximum of 2,
			// at most three operations are created.
			if (finishedOperation.exception != null &&
			    finishedOperation.exception.GetType() == typeof (AsyncOperationCancelledException) &&
			    _restartCount < _maxRestart)
			{
				++_restartCount;
				var operation = _factory(OnRunningOperationFinished);
				if (!operation.isFinished)
					_runningOperation = operation;
			}
			else
			{
				_runningOperation = finishedOperation;
				_onFinish(this);
			}
		}

		public bool isFinished
		{
			get { return _runningOperation.isFinished;}
		}

		public void Cancel()
		{
			// Using up the restart count first makes the cancellation that follows end this
			// wrapper instead of restarting it.
			_restartCount = _maxRestart;
			if (_runningOperation != null) {_runningOperation.Cancel();}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			while (!isFinished)
				yield return null;
		}

		public Exception exception
		{
			get { return _runningOperation.exception; }
		}

		public IDownloadProgress progress
		{
			get { return _runningOperation.progress; }
		}

		public IDownloadToFileResult result
		{
			get { return _runningOperation.result; }
		}
	}
}
