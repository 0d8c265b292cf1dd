/*
 * Defers creating an inner async operation until StartOperation is called, passing the finish
 * callback to the factory so the inner operation reports completion itself. Before start,
 * isFinished is false and exception is null. A cancel before start marks the wrapper finished with
 * an AsyncOperationCancelledException and fires the callback with the wrapper. The callback is
 * handed on at most once, since it is cleared both after the factory call and after an early
 * cancel. The DelayedFunc variants add result and progress, forwarded from the inner operation
 * once it exists.
 */
namespace DownloadableContent.OnlineFileManager
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using Zenmetor.AsyncOperations;

	public abstract class DelayedOperation<TOperation> : IAsyncOperation, IDelayedOperation
		where TOperation : class, IAsyncOperation
	{
		private readonly Func<Action<TOperation>, TOperation> _delayedOperationFactory;
		/// <summary>
		/// Not readonly because it is nulled once handed off, so it can fire or be passed on at
		/// most once.
		/// </summary>
		private Action<TOperation> _onOperationFinish;

		protected DelayedOperation(
			Func<Action<TOperation>, TOperation> delayedOperationFactory
			, Action<TOperation> onOperationFinish)
		{
			_delayedOperationFactory = delayedOperationFactory;
			_onOperationFinish = onOperationFinish;
		}


		protected TOperation delayedOperation { get; private set; }
		public void StartOperation()
		{
			// A repeated call, or a call after an early Cancel, does nothing.
			if (delayedOperation == null && !wasCanceledBeforeStart)
			{
				delayedOperation = _delayedOperationFactory(_onOperationFinish);
				_onOperationFinish = null;
			}
		}
		public bool isFinished
		{
			get
			{
				if (wasCanceledBeforeStart)
				{
					return true;
				}
				if (delayedOperation != null)
				{
					return delayedOperation.isFinished;
				}
				return false;
			}
		}
		protected bool wasCanceledBeforeStart { get; private set; }
		public void Cancel()
		{
			if (delayedOperation != null)
			{
				delayedOperation.Cancel();
			}
			else
			{
				wasCanceledBeforeStart = true;
				if (_onOperationFinish != null)
				{
					// The callback gets this wrapper through an as-cast, which gives null if the
					// concrete wrapper type does not implement TOperation.
					_onOperationFinish(this as TOperation);
				}
				_onOperationFinish = null;
			}
		}

		/// <summary>
		/// Only polls isFinished and never starts the operation, so enumerating before
		/// StartOperation keeps yielding until a start or a cancel.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return null;
			}
		}



		public Exception exception
		{
			get
			{
				if (wasCanceledBeforeStart)
				{
					// A new exception instance is built on every read.
					return new AsyncOperationCancelledException();
				}
				if (delayedOperation != null)
				{
					return delayedOperation.exception;
				}
				return null;
			}
		}
	}



	public abstract class DelayedFunc<TOperation, TProgress, TResult> : DelayedOperation<TOperation>, IAsyncFunc<TProgress, TResult>
		where TOperation : class, IAsyncFunc<TProgress, TResult>
	{
		private readonly TProgress _startingProgress;
		private readonly TProgress _progressAfterCancel;

		protected DelayedFunc(
			TProgress startingProgress
			, TProgress progressAfterCancel
			, Func<Action<TOperation>, TOperation> delayedOperationFactory
			, Action<TOperation> onOperationFinish) : base(delayedOperationFactory, onOperationFinish)
		{
			_startingProgress = startingProgress;
			_progressAfterCancel = progressAfterCancel;
		}


		public TResult result
		{
			get
			{
				// Gives default(TResult) both before start and after a cancel before start.
				if (delayedOperation != null)
				{
					return delayedOperation.result;
				}
				return default(TResult);
			}
		}
		public TProgress progress
		{
			get
			{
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



	/// <summary>
	/// Variant for functions that report no progress.
	/// </summary>
	public abstract class DelayedFunc<TOperation, TResult> : DelayedOperation<TOperation>, IAsyncFunc<TResult>
		where TOperation : class, IAsyncFunc<TResult>
	{
		protected DelayedFunc(
			Func<Action<TOperation>, TOperation> delayedOperationFactory
			, Action<TOperation> onOperationFinish) : base(delayedOperationFactory, onOperationFinish)
		{
		}

		public TResult result
		{
			get
			{
				if (delayedOperation != null)
				{
					return delayedOperation.result;
				}
				return default(TResult);
			}
		}
	}
}
