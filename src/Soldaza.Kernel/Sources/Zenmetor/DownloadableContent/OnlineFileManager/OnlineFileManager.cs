/*
 * Declares a manager that checks remote files and downloads them to a stream or to a local file,
 * each call returning an operation and calling back when it finishes. Factory delegates build each
 * operation type, including delayed variants, and IDelayedOperation exposes an explicit
 * StartOperation call.
 */
using System;
using System.IO;
using Zenmetor.DownloadableFiles;


namespace DownloadableContent.OnlineFileManager
{
	public interface IOnlineFileManager
	{
		IFileCheck FileCheck(string url, Action<IFileCheck> onFinish);
		IDownloadToStream DownloadToStream(string url, Stream writeTo, Action<IDownloadToStream> onFinish);
		IDownloadToFile DownloadToFile(string url, string localPath, Action<IDownloadToFile> onFinish);
	}

	public interface IDelayedOperation
	{
		void StartOperation();
	}


	public delegate IFileCheck IFileCheckFactory(string url, Action<IFileCheck> onFinish);
	public delegate IDownloadToStream IDownloadToStreamFactory(string url, Stream writeTo, Action<IDownloadToStream> onFinish);
	public delegate IDownloadToFile IDownloadToFileFactory(string url, string localPath, Action<IDownloadToFile> onFinish);

	/// <summary>
	/// The finish callback is typed with the non-delayed download interface, not the delayed one.
	/// </summary>
	public delegate IDelayedDowloadToFile IDelayedDownloadToFileFactory(string url, string localPath, Action<IDownloadToFile> onOperationFinish);

	/// <summary>
	/// The stream variant likewise reports through a non-delayed IDownloadToStream callback.
	/// </summary>
	public delegate IDelayedDownloadToStream IDelayedDownloadToStreamFactory(string url, Stream writeTo, Action<IDownloadToStream> onOperationFinish);

	public delegate IDelayedFileCheck IDelayedFileCheckFactory(string url, Action<IFileCheck> onOperationFinish);
}
