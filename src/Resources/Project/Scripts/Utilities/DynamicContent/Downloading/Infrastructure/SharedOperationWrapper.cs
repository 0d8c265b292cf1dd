/*
 * Gives one caller a view of a shared operation that the caller can cancel on its own. Cancelling
 * reports this wrapper to the owner's onCancel and fires the user callback. From then on the
 * wrapper reads as finished, yields an empty enumerator and reports a cancellation exception,
 * while the underlying operation is left to the owner.
 */
using System;
using System.Collections;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public class SharedOperationWrapper<TOperation>: IAsyncOperation, ISharedOperationWrapper
		where TOperation: IAsyncOperation
	{
		protected TOperation _operation;
		private Action<ISharedOperationWrapper> _onCancel;
		private Action _userCallback;
		protected bool _wasCancelled;

		public SharedOperationWrapper(TOperation operation, Action<ISharedOperationWrapper> onCancel)
		{
			_operation = operation;
			_onCancel = onCancel;
		}

		protected void SetUserCallback(Action userCallback)
        {
            _userCallback = userCallback;
        }

        public void FinishOperation()
        {
            // The user callback is cleared after running, so a later cancel or finish cannot run
            // it twice.
            if(_userCallback != null)
            {
                _userCallback();
                _userCallback = null;
            }
        }

		public bool isFinished
		{
			get { return _wasCancelled || _operation.isFinished; }
		}

		public void Cancel()
		{
			// Cancelling a wrapper that is already cancelled or finished does nothing.
			if (!_wasCancelled && !isFinished)
			{
				// onCancel is cleared so the owner hears about this wrapper at most once.
				if (_onCancel != null) {_onCancel(this);}
				_onCancel = null;
				_wasCancelled = true;
				FinishOperation();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _wasCancelled ? EmptyEnumerator() : _operation.GetEnumerator();
		}

		private IEnumerator EmptyEnumerator()
		{
			yield break;
        }

		public Exception exception
		{
			// A new exception object is created on each read after cancellation.
			get { return _wasCancelled ? new AsyncOperationCancelledException() : _operation.exception; }
		}
	}
}
