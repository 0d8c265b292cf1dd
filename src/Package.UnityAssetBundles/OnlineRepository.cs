/*
 * Exposes a remote bundle location as three asynchronous operations: checking a bundle,
 * downloading it into a local folder, and downloading it into Unity's cache. Each call builds the
 * bundle's URL from the base path with GetUrl and passes it to a dedicated operation object
 * together with the caller's onFinished. That object is returned so the caller can wait on it,
 * read progress or cancel. The check and the folder download use the injected factories, while the
 * Unity cache download uses the coroutine starter.
 */
using System;
using System.IO;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles;

namespace Zenmetor.AssetBundles
{
	public sealed class OnlineRepository : IOnlineRepository
	{
		private string _path;
		private ICoroutineStarter _coroutineStarter;
		/// <summary>
		/// Takes a URL and a completion callback and returns an IFileCheck; it is passed on
		/// unchanged to OnlineRepositoryCheckBundle.
		/// </summary>
		private Func<string, Action<IFileCheck>, IFileCheck> _checkFactory;
		/// <summary>
		/// Takes two strings and a completion callback and returns an ITransactionalDownloadToFile;
		/// it is passed on unchanged to the folder download operation.
		/// </summary>
		private Func<string, string, Action<ITransactionalDownloadToFile>, ITransactionalDownloadToFile> _downloadFactory;
		
		public OnlineRepository(string path, ICoroutineStarter coroutineStarter, Func<string, Action<IFileCheck>, IFileCheck> checkFactory,  Func<string, string, Action<ITransactionalDownloadToFile>, ITransactionalDownloadToFile> downloadFactory)
		{
			if (path == null)
				throw new ArgumentNullException("Path is null");
			if (coroutineStarter == null)
				throw new ArgumentNullException("ICoroutineStarter is null");
			if (checkFactory == null)
				throw new ArgumentNullException("IFileCheck factory is null");
			if (downloadFactory == null)
				throw new ArgumentNullException("ITransactionalDownloadToFile factory is null");
			
			_path = path;
			_coroutineStarter = coroutineStarter;
			_checkFactory = checkFactory;
			_downloadFactory = downloadFactory;
		}
		
		IAsyncFunc<IRemoteCheckResult> IOnlineRepository.Check(string bundleName, Action<IAsyncFunc<IRemoteCheckResult>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			// Nothing here waits on the operation; the returned object and onFinished are the only
			// ways to learn its outcome.
			var result = new OnlineRepositoryCheckBundle(
				GetUrl(bundleName),
				_checkFactory,
				onFinished
				);
			
			return (result);
		}
		
		IAsyncFunc<IDownloadProgress, IRemoteCheckResult> IOnlineRepository.DownloadToLocalFolder(string bundleName, string localPath, Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			if (localPath == null)
				throw new ArgumentNullException("Local path is null");
			
			var result = new OnlineRepositoryDownloadBundleToLocalFolder(
				GetUrl(bundleName),
				localPath,
				_downloadFactory,
				onFinished
				);
			
			return (result);
		}
		
		IAsyncFunc<IDownloadProgress, IRemoteCheckResult> IOnlineRepository.DownloadToUnityCache(string bundleName, Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			// This path does not use the download factory; only the URL and the coroutine starter
			// are handed over.
			var result = new OnlineRepositoryDownloadBundleToUnityCache(
				GetUrl(bundleName),
				_coroutineStarter,
				onFinished
				);
			
			return (result);
		}
		
		public override string ToString() {
			return (Helper.DumpToString(this, 
				new System.Collections.Generic.Dictionary<string, object>() {
					{ "path", _path }
				}
			));
		}
		
		private string GetUrl(string bundleName) {
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			// Trailing slashes and backslashes are trimmed so exactly one '/' joins the parts:
			// "cdn/b/" or "cdn/b\" with "hero" both give "cdn/b/hero". Leading separators in
			// bundleName are kept as they are.
			var result = _path.TrimEnd(new char[] {'\\', '/' }) + '/' + bundleName;
			return (result);
		}
		
		private sealed class Logger : LoggerSingleton<Logger>
		{
			public Logger() {
				SetLoggerName("Package.AssetBundles.Repositories.OnlineRepository");
			}
		}
	}
}
