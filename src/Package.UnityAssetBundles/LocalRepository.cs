/*
 * Serves bundles stored as .unity3d files in a local folder. Check reads the first 8 bytes of a
 * file to decide whether the bundle is Absent, needs caching ("UnityWeb") or is Ready
 * ("UnityRaw"), and reports the file size. Load opens a file synchronously and wraps it in
 * RealBundle. Cache starts an asynchronous WWWCache over the file's URL. Decompress always throws
 * after its null check.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles
{
	public sealed class LocalRepository : ILocalRepository
	{
		private string _path;
		private ICoroutineStarter _coroutineStarter;
		
		public LocalRepository(string path, ICoroutineStarter coroutineStarter)
		{
			if (path == null)
				throw new ArgumentNullException("Path is null");
			if (coroutineStarter == null)
				throw new ArgumentNullException("ICoroutineStarter is null");
			
			// The folder is created at construction so later file lookups have a place to look; if
			// the folder already exists, it is left as it is.
			Directory.CreateDirectory(path);
			
			_path = path;
			_coroutineStarter = coroutineStarter;
		}
		
		ILocalCheckResult ILocalRepository.Check(string bundleName)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			ILocalCheckResult result = null;
			
			// For example, path "Bundles" and name "hero" give "hero.unity3d" inside Bundles,
			// joined with the platform's separator.
			var fullName = Path.Combine(_path, bundleName) + ".unity3d";
			if (File.Exists(fullName))
			{
				// The size is read before the header and is reported for both Ready and
				// RequiresCaching.
				var size = new FileInfo(fullName).Length;
				using (var stream = File.OpenRead(fullName)) {
					var header = new byte[8];
					var receivedByteCount = stream.Read(header, 0, 8);
					// A file shorter than 8 bytes cannot hold the header and is rejected as not
					// being an asset bundle.
					if (receivedByteCount == 8) {
						var headerString = System.Text.Encoding.ASCII.GetString(header);
						if (headerString == "UnityWeb") {
							result = new LocalCheckResult(LocalBundleState.RequiresCaching, size);
						}
						else if (headerString == "UnityRaw") {
							result = new LocalCheckResult(LocalBundleState.Ready, size);
						}
						else {
							throw (new NotSupportedException("File " + fullName + " is not detected as asset bundle"));
						}
					}
					else {
						throw (new NotSupportedException("File " + fullName + " is not detected as asset bundle"));
					}
				}
			}
			else {
				// A missing file is not an error; it is reported as Absent with no size.
				result = new LocalCheckResult(LocalBundleState.Absent, null);
			}
			
			return (result);
		}
		
		IBundle ILocalRepository.Load(string bundleName)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			IBundle result = null;
			
			var fullName = Path.Combine(_path, bundleName) + ".unity3d";
			var assetBundle = UnityEngine.AssetBundle.CreateFromFile(fullName);
			// A null from CreateFromFile means the file could not be opened this way, and this is
			// reported as NotSupportedException.
			if (assetBundle != null) {
				result = new RealBundle(assetBundle, _coroutineStarter);
			}
			else {
				throw (new NotSupportedException("File " + bundleName + " is not uncompressed asset bundle"));
			}
			
			return (result);
		}
		
		IAsyncAction<IProgress> ILocalRepository.Cache(string bundleName, Action<IAsyncAction<IProgress>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			
			var fullName = Path.Combine(_path, bundleName) + ".unity3d";
			var url = "file://" + fullName;
			var wwwOperation = new WWWCache(url, _coroutineStarter, onFinished);

			return (wwwOperation);
		}

		IAsyncAction<IProgress> ILocalRepository.Decompress(string bundleName, Action<IAsyncAction<IProgress>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");

			throw (new NotImplementedException("ILocalRepository.Decompress would be supported in a future release"));
		}
		
		string ILocalRepository.path {
			get {
				return (_path);
			}
		}
		
		public override string ToString() {
			return (Helper.DumpToString(this, 
				new Dictionary<string, object>() {
					{ "path", _path }
				}
			));
		}
		
		private sealed class Logger : LoggerSingleton<Logger>
		{
			public Logger() {
				SetLoggerName("Package.AssetBundles.Repositories.LocalRepository");
			}
		}
	}
}
