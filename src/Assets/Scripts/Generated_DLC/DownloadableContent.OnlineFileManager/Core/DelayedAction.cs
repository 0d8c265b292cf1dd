/*
 * Wraps an async action that is only created on start, reporting a fixed starting progress before
 * then and a fixed after-cancel progress if it was canceled first; otherwise it forwards the inner
 * action's progress.
 */
namespace DownloadableContent.OnlineFileManager
{
	using System;
	using Zenmetor.AsyncOperations;

	public abstract class DelayedAction<TOperation, TProgress> : DelayedOperation<TOperation>, IAsyncAction<TProgress>
		where TOperation : class, IAsyncAction<TProgress>
	{
		private readonly TProgress _startingProgress;
		private readonly TProgress _progressAfterCancel;

		protected DelayedAction(
			TProgress startingProgress
			, TProgress progressAfterCancel
			, Func<Action<TOperation>, TOperation> delayedOperationFactory
			, Action<TOperation> onOperationFinish) : base(delayedOperationFactory, onOperationFinish)
		{
			_startingProgress = startingProgress;
			_progressAfterCancel = progressAfterCancel;
		}


		public TProgress progress
		{
			get
			{
				// Cancel-before-start is checked first because no inner action can be created
				// after it.
				if (wasCanceledBeforeStart)
				{
					return _progressAfterCancel;
				}
				if (delayedOperation != null)
				{
					return delayedOperation.progress;
				}
				return _startingProgress;
			}
		}
	}
}
