/*
 * Shares one underlying operation among many callers through a reference counter that is created
 * on first request. Normally GetWrapper hands out wrappers from that counter. Once the counter
 * reports a cancel, new requests get queue items held in a list instead. When the underlying
 * operation then finishes, the queued items are attached to a counter. If it ended by cancellation
 * they get a fresh counter and so new work; otherwise they get the old one and the finish is
 * reported.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public class SharedOperation<TOperation, TQueueItem>: ISharedOperation<TOperation>
		where TOperation: class, IAsyncOperation
		where TQueueItem: ISharedOperationQueueItem<TOperation>, TOperation
	{
		private readonly IOperationRefCounterFactory<TOperation> _refCounterFactory;
		private readonly ISharedOperationQueueItemFactory<TOperation, TQueueItem> _sharedOperationQueueItemFactory;
		/// <summary>
		/// Requests made while a cancel is pending; the list is emptied after the items are
		/// attached.
		/// </summary>
		private readonly List<TQueueItem> _quequedOperations = new List<TQueueItem>();
		private Action<ISharedOperation<TOperation>> _operationFinishedCallback;
		private IOperationRefCounter<TOperation> _refCounter;
		private bool _isBeingCancelled;

		public SharedOperation(
			IOperationRefCounterFactory<TOperation> refCounterFactory,
			ISharedOperationQueueItemFactory<TOperation, TQueueItem> sharedOperationQueueItemFactory,
			Action<ISharedOperation<TOperation>> operationFinishedCallback)
		{
			_refCounterFactory = refCounterFactory;
			_sharedOperationQueueItemFactory = sharedOperationQueueItemFactory;
			_operationFinishedCallback = operationFinishedCallback ?? delegate {};
		}

		public TOperation GetWrapper(Action<TOperation> wrapperFinishedCallback)
		{
			if (!_isBeingCancelled)
			{
				// The counter is created lazily and replaced only when a cancel actually ends the
				// operation.
				if (_refCounter == null)
				{_refCounter = _refCounterFactory(InternalOperationFinishedCallback, InternalOperationCanceledCallback);}
				return _refCounter.GetWrapper(wrapperFinishedCallback);
			}

			// A queue item stands in for the caller until SetWrapper connects it to a real
			// counter.
			var wrapper = _sharedOperationQueueItemFactory(wrapperFinishedCallback);
			_quequedOperations.Add(wrapper);
			return wrapper;
		}

		public TOperation finishedWrappedOperation { get; private set; }

		private void InternalOperationCanceledCallback(TOperation operation)
		{
			// Set by the counter's cancel callback; it routes the next finish through the cancel
			// branch.
			_isBeingCancelled = true;
		}

		private void InternalOperationFinishedCallback(TOperation operation)
		{
			if (_isBeingCancelled)
			{
				// Only the exact cancellation exception type counts as a completed cancel.
				if (operation.exception != null &&
				    operation.exception.GetType() == typeof (AsyncOperationCancelledException))
				{
					// A fresh counter starts the work anew for the callers that arrived during the
					// cancel.
					_refCounter = _refCounterFactory(
						InternalOperationFinishedCallback, InternalOperationCanceledCallback);
					foreach (var q in _quequedOperations)
					{q.SetWrapper(_refCounter.GetWrapper);}
					_quequedOperations.Clear();
				}
				else
				{
					finishedWrappedOperation = operation;
					_operationFinishedCallback(this);
					// Cleared after the first report, so the finish is announced once.
					_operationFinishedCallback = null;
					foreach (var q in _quequedOperations)
					{q.SetWrapper(_refCounter.GetWrapper);}
					_quequedOperations.Clear();
				}
				// Reset so that later requests go straight to the counter again.
				_isBeingCancelled = false;
			}
			else
			{
				finishedWrappedOperation = operation;
				_operationFinishedCallback(this);
				_operationFinishedCallback = null;
			}
		}
	}
}
