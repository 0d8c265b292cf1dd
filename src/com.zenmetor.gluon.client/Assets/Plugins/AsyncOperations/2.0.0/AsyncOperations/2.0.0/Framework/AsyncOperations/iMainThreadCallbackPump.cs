/*
 * Accepts a parameterless System.Action through CallOnMainThread; nothing is returned to the
 * caller.
 */
namespace Zenmetor.AsyncOperations
{
	public interface IMainThreadCallbackPump
	{
		void CallOnMainThread(System.Action callback);
	}
}
