/*
 * Exposes the current pack state and separate progress for the check, download, decompress and
 * load stages.
 */
using Zenmetor.AssetBundles;


namespace DynamicContent
{
	public interface ILoadFromCacheOrDownloadProgress
	{
		SharedPackState currentState { get; }
		IProgress checkProgress { get; }
		IDownloadProgress downloadProgress { get; }
		IProgress decompressProgress { get; }
		IProgress loadProgress { get; }
	}
}
