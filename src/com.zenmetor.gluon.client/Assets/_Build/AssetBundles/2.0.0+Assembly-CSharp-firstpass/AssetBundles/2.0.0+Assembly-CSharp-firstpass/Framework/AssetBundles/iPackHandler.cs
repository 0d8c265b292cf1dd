/*
 * Mirrors IBundleHandler for packs, with one difference beyond the result types: CheckReady here
 * is asynchronous and takes an onFinished callback, whereas the bundle version answers at once.
 * Load yields an IPack.
 */
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface IPackHandler
	{
		IAsyncFunc<IPackCheckResult> CheckReady (System.Action<IAsyncFunc<IPackCheckResult>> onFinished);
		IAsyncFunc<IPackCheckResult> CheckCompressed (System.Action<IAsyncFunc<IPackCheckResult>> onFinished);
		IAsyncFunc<IPackCheckResult> CheckOnline (System.Action<IAsyncFunc<IPackCheckResult>> onFinished);

		IAsyncFunc<IDownloadProgress, IPackCheckResult> Download (System.Action<IAsyncFunc<IDownloadProgress, IPackCheckResult>> onFinished);
		IAsyncAction<IProgress> Decompress (System.Action<IAsyncAction<IProgress>> onFinished);

		IAsyncFunc<IProgress, IPack> Load (System.Action<IAsyncFunc<IProgress, IPack>> onFinished);
	}
}
