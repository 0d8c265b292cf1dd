/*
 * Tracks a download: status, headers, a nullable total size, bytes read so far, the received data
 * as a Stream and any exception, plus separate Cancel and Timeout calls.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Zenmetor.DownloadableFiles.HttpWebRequestImplementation
{
	public interface IWebRequestDownload
	{
		FileStatus status { get; }
		WebHeaderCollection headers { get; }
		long? size { get; }
		long bytesRead { get; }
		Stream downloadedData { get; }
		Exception exception { get;}

		void Cancel();
		void Timeout();
	}
}
