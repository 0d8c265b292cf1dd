/*
 * Checks a named bundle remotely and downloads it either to a given local folder or into the Unity
 * cache; each call returns an asynchronous operation and takes an onFinished callback of the same
 * operation type.
 */
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface IOnlineRepository
	{
		IAsyncFunc<IRemoteCheckResult> Check (string bundleName, System.Action<IAsyncFunc<IRemoteCheckResult>> onFinished);
		IAsyncFunc<IDownloadProgress, IRemoteCheckResult> DownloadToLocalFolder (string bundleName, string localPath, System.Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished);
		IAsyncFunc<IDownloadProgress, IRemoteCheckResult> DownloadToUnityCache (string bundleName, System.Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished);
	}
}
