using System;
using Zenmetor.DownloadableFiles;

// Keeps the running downloads, to stop them all at once.
public interface IDownloadOperationManager
{
	IDownloadToStream AddDownload(IDownloadToStream download);

	Action<IDownloadToStream> GetOnDownloadFinished(Action<IDownloadToStream> cb);

	void StopAllDownloads();
}
