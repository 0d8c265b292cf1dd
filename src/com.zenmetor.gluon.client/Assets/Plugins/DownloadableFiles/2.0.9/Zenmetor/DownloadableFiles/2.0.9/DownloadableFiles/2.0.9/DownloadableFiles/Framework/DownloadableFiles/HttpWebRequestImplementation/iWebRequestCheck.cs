/*
 * Reports a checked file's status, response headers, a size that may be null, and any exception;
 * it can also be cancelled.
 */
using System;
using System.Net;

namespace Zenmetor.DownloadableFiles.HttpWebRequestImplementation
{
	public interface IWebRequestCheck
	{
		FileStatus status { get; }
		WebHeaderCollection headers { get; }
		long? size { get; }
		Exception exception { get;}

		void Cancel();
	}
}
