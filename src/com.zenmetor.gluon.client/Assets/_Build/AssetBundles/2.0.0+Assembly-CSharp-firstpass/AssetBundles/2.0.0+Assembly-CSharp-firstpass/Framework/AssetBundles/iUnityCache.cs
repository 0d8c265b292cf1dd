/*
 * Answers a yes-or-no check for a named bundle and loads it asynchronously with progress.
 */
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface IUnityCache
	{
		bool Check (string bundleName);

		IAsyncFunc<IProgress, IBundle> Load (string bundleName, System.Action<IAsyncFunc<IProgress, IBundle>> onFinished);
	}
}
