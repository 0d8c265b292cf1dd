using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Zenmetor.DownloadableFiles.HttpWebRequestImplementation
{
	// How an HTTP answer reads as a file status.
	public static class WebRequestStatus
	{
		public static FileStatus Of(HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
			{
				return FileStatus.Available;
			}
			int code = (int)response.StatusCode;
			return code >= 400 && code < 500 ? FileStatus.NotAvailable : FileStatus.NoConnection;
		}

		public static WebHeaderCollection HeadersOf(HttpResponseMessage response)
		{
			WebHeaderCollection headers = new WebHeaderCollection();
			foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
			{
				headers.Add(header.Key, string.Join(", ", header.Value));
			}
			foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
			{
				headers.Add(header.Key, string.Join(", ", header.Value));
			}
			return headers;
		}

		// The server could not be reached or did not answer in time.
		public static bool IsConnectionFailure(Exception e)
		{
			return e is HttpRequestException || e is SocketException || e is TaskCanceledException || e is System.IO.IOException;
		}
	}
}
