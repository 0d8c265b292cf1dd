/*
 * Turns an external forced-update decision into an async operation. The constructor immediately
 * passes url, status and the FileStatus argument to the supplied callback, together with
 * CallbackHandler. The operation stays unfinished until CallbackHandler is called with the
 * continue flag. CallbackHandler then stores the result, marks the operation finished and notifies
 * onFinish. Cancel does nothing, and exception is only ever set to null.
 */
using System;
using System.Collections;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;

namespace DynamicContent
{
	public class ForcedUpdateHandler : IAsyncOperation, IAsyncFunc<IForcedUpdateHandlerResult>, IForcedUpdateHandler
	{
		private Action<IForcedUpdateHandler> _onFinish;

		public ForcedUpdateHandler(string url, 
		                           ForcedUpdateStatus? status, 
		                           FileStatus? exception, 
		                           Action<string, ForcedUpdateStatus?, FileStatus?, Action<bool>> forcedUpdateHandlerCallback, 
		                           Action<IForcedUpdateHandler> onFinish)
		{
			_onFinish = onFinish;
			this.exception = null;
			// If the callback answers synchronously, the operation is already finished by the time
			// the constructor returns.
			forcedUpdateHandlerCallback(url, status, exception, CallbackHandler);
		}


		private void CallbackHandler(bool shouldContinue)
		{
			this.isFinished = true;
			this.result = new ForcedUpdateHandlerResult(shouldContinue);
			if (_onFinish != null)
			{
				_onFinish(this);
			}
		}

		#region IAsyncFunc Implementation

		public IForcedUpdateHandlerResult result { get; private set; }


		#endregion
		
		#region IAsyncOperation Implementation
		
		public bool isFinished { get; private set; }
	
		public void Cancel()
		{
		}
		
		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return isFinished;
			}
		}

		public Exception exception { get; private set; }

		#endregion
	}
}
