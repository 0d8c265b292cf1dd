/*
 * Base contract: a finished flag, Cancel, an IEnumerator, and the exception, if any.
 */
using System.Collections;

namespace Zenmetor.AsyncOperations
{
	public interface IAsyncOperation
	{
		bool isFinished { get; }

		void Cancel ();

		IEnumerator GetEnumerator ();

		System.Exception exception { get; }
	}
}
