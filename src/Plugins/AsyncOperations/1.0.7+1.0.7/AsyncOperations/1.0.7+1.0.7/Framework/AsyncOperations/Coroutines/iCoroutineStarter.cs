/*
 * Starts a coroutine from an IEnumerator and hands back an untyped object for it.
 */
using System.Collections;

namespace Zenmetor.AsyncOperations.Coroutines
{
	public interface ICoroutineStarter
	{
		object StartCoroutine(IEnumerator enumerator);
	}
}
