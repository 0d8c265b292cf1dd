/*
 * Works with bundles by name: a direct ready check, an asynchronous compressed check, a direct
 * Load, and asynchronous Cache and Decompress, where Decompress also takes a local path.
 */
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface IStreamingAssetsRepository
	{
		ILocalCheckResult CheckReady (string bundleName);
		IAsyncFunc<ILocalCheckResult> CheckCompressed (string bundleName, System.Action<IAsyncFunc<ILocalCheckResult>> onFinished);

		IBundle Load (string bundleName);
		IAsyncAction<IProgress> Cache (string bundleName, System.Action<IAsyncAction<IProgress>> onFinished);
		IAsyncAction<IProgress> Decompress (string bundleName, string localPath, System.Action<IAsyncAction<IProgress>> onFinished);
	}
}
