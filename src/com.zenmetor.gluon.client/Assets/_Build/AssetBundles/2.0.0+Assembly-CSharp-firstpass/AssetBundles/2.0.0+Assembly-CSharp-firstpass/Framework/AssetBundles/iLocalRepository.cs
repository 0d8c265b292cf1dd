using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
	public interface ILocalRepository
	{
		// Returns path to the local repository, e.g.: path to the directory which stores content
		string path { get; }

		// Check the state of a bundle and returns the result
		ILocalCheckResult Check (string bundleName);

		/// <summary>
		/// Load returns the bundle directly, while Cache and Decompress run asynchronously with
		/// callbacks.
		/// </summary>
		IBundle Load (string bundleName);

		IAsyncAction<IProgress> Cache (string bundleName, System.Action<IAsyncAction<IProgress>> onFinished);

		IAsyncAction<IProgress> Decompress (string bundleName, System.Action<IAsyncAction<IProgress>> onFinished);
	}
}
