/*
 * Unlike the downloadable-files variant, every member here is nullable, including the float
 * progress.
 */
namespace Zenmetor.AssetBundles
{
	public interface IDownloadProgress
	{
		float? progress { get; }
		long? bytesDownloaded { get; }
		long? bytesToDownload { get; }
	}
}
