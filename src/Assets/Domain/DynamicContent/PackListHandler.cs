/*
 * Contracts for handling a list of packs as one unit. Check, download, decompress and load each
 * return an async operation that carries progress and a result, and a combined
 * load-from-cache-or-download call is also offered. A progress wrapper reduces per-stage progress
 * to one aggregated value and byte counts, and a listener is told when a download starts, with the
 * network status.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using static Zenmetor.Platform.Networking;


namespace DynamicContent
{
	public interface IPackListHandler
	{
		IAsyncFunc<IProgress, IPackListCheckResult> Check(Action<IAsyncFunc<IProgress, IPackListCheckResult>> onFinish);
		IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish);
		/// <summary>
		/// presetTotalSize is nullable, so callers can pass null when no total size is known in
		/// advance.
		/// </summary>
		IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(long? presetTotalSize, Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish);
		IAsyncAction<IProgress> Decompress(Action<IAsyncAction<IProgress>> onFinish);
		IAsyncFunc<IProgress, IList<IPack>> Load(Action<IAsyncFunc<IProgress, IList<IPack>>> onFinish);
		/// <summary>
		/// onFinish defaults to null, so the operation can be started without a completion
		/// callback.
		/// </summary>
		IPackListHandlerLoadFromCacheOrDownload LoadFromCacheOrDownload(Action<IPackListHandlerLoadFromCacheOrDownload> onFinish = null);
	}

	public interface IPackListHandlerProgressWrapper
	{
		ILoadFromCacheOrDownloadProgress wrappedProgress { get; }
		SharedPackState currentState { get; }
		float aggregatedProgress { get; }
		long bytesDownloaded { get; }
		long bytesToDownload { get; }
	}

	public interface IPackListHandlerEventListener
	{
		IDownloadPackEvent DownloadStarted(string url, InternetConnectionStatus network);
	}
}
