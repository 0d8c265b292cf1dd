/*
 * Declares a remote file with a URL and a local path that can be checked or downloaded
 * asynchronously, plus the remote and local status the check reports.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;


namespace DynamicContent
{
	public interface IETaggedFile
	{
		string url { get; }
		string localPath { get; }
		IETaggedFileCheck Check(Action<IETaggedFileCheck> onFinish);
		IETaggedFileDownload Download(Action<IETaggedFileDownload> onFinish);
	}

	public interface IETaggedFileCheckResult
	{
		FileStatus remoteStatus { get; }
		bool isCachedLocally {  get; }
		bool isUpToDateLocally { get; }
	}
}
