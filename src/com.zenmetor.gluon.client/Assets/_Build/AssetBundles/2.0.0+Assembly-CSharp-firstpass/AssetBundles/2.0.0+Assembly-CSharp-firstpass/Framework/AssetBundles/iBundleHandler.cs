/*
 * Handles a bundle in stages: CheckReady answers at once, while the compressed and online checks,
 * Download, Decompress and Load each return an asynchronous operation and also pass an operation
 * of the same type to onFinished.
 */
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface IBundleHandler
	{
		IBundleCheckResult CheckReady ();
		IAsyncFunc<IBundleCheckResult> CheckCompressed (System.Action<IAsyncFunc<IBundleCheckResult>> onFinished);
		IAsyncFunc<IBundleCheckResult> CheckOnline (System.Action<IAsyncFunc<IBundleCheckResult>> onFinished);

		IAsyncFunc<IDownloadProgress, IBundleCheckResult> Download (System.Action<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> onFinished);
		IAsyncAction<IProgress> Decompress (System.Action<IAsyncAction<IProgress>> onFinished);

		IAsyncFunc<IProgress, IBundle> Load (System.Action<IAsyncFunc<IProgress, IBundle>> onFinished);
	}
}
