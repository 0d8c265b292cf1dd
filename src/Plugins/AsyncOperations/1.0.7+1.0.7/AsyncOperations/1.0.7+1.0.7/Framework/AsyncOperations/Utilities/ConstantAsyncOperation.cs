using System;
using System.Collections;

namespace Zenmetor.AsyncOperations.Utilities
{
	// An operation that is finished from the start, with a preset outcome.
	public class ConstantAsyncOperation : IAsyncOperation
	{
		protected void CallOnFinish(Action onFinish)
		{
			if (onFinish != null)
			{
				onFinish();
			}
		}

		public bool isFinished
		{
			get { return true; }
		}

		public Exception exception
		{
			get { return null; }
		}

		public void Cancel()
		{
		}

		public IEnumerator GetEnumerator()
		{
			yield break;
		}
	}
}
