using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Zenmetor.Platform
{
	// The device's network: its connection (from Application.internetReachability) and the platform's background
	// downloads of files to paths, each known by an id until it is removed.
	public static class Networking
	{
		public enum InternetConnectionStatus
		{
			Offline,
			WiFi,
			Mobile
		}

		public enum DownloadState
		{
			NotExist,
			Running,
			Suspended,
			Canceling,
			Completed
		}

		private sealed class Download
		{
			public string url;
			public string path;
			public DownloadState state;
			public long bytes;
			public long size = -1;
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		private static readonly HttpClient _client = new HttpClient();
		private static readonly Dictionary<uint, Download> _downloads = new Dictionary<uint, Download>();
		private static uint _nextId = 1;
		private static InternetConnectionStatus? _lastStatus;

		public static event Action<InternetConnectionStatus> onConnectionStatusChanged;

		public static InternetConnectionStatus connectionStatus
		{
			get
			{
				InternetConnectionStatus status;
				switch (Application.internetReachability)
				{
					case NetworkReachability.ReachableViaLocalAreaNetwork:
						status = InternetConnectionStatus.WiFi;
						break;
					case NetworkReachability.ReachableViaCarrierDataNetwork:
						status = InternetConnectionStatus.Mobile;
						break;
					default:
						status = InternetConnectionStatus.Offline;
						break;
				}
				bool changed = _lastStatus.HasValue && _lastStatus.Value != status;
				_lastStatus = status;
				if (changed && onConnectionStatusChanged != null)
				{
					onConnectionStatusChanged(status);
				}
				return status;
			}
		}

		public static uint DownloadFileToPath(string url, string path)
		{
			Download download = new Download { url = url, path = path, state = DownloadState.Running };
			uint id;
			lock (_downloads)
			{
				id = _nextId++;
				_downloads[id] = download;
			}
			Task.Run(() => Run(download));
			return id;
		}

		public static uint[] GetActiveDownloadIdentifiersFor(string url, string path)
		{
			lock (_downloads)
			{
				return _downloads.Where(d => d.Value.url == url && d.Value.path == path).Select(d => d.Key).ToArray();
			}
		}

		public static DownloadState GetDownloadStateForFile(uint id)
		{
			Download download = Find(id);
			return download != null ? download.state : DownloadState.NotExist;
		}

		public static long GetDownloadProgressForFile(uint id)
		{
			Download download = Find(id);
			return download != null ? download.bytes : 0;
		}

		// The file's size, or -1 while it is not known.
		public static long GetDownloadSizeForFile(uint id)
		{
			Download download = Find(id);
			return download != null ? download.size : -1;
		}

		public static string GetDownloadErrorForFile(uint id)
		{
			Download download = Find(id);
			return download != null ? download.error : null;
		}

		public static string GetDownloadHeaderFieldForFile(uint id, string field)
		{
			Download download = Find(id);
			string value;
			return download != null && download.headers.TryGetValue(field, out value) ? value : null;
		}

		public static void RemoveDownload(uint id)
		{
			lock (_downloads)
			{
				_downloads.Remove(id);
			}
		}

		private static Download Find(uint id)
		{
			lock (_downloads)
			{
				Download download;
				return _downloads.TryGetValue(id, out download) ? download : null;
			}
		}

		private static async Task Run(Download download)
		{
			string temp = download.path + ".part";
			try
			{
				using (HttpResponseMessage response = await _client.GetAsync(DynamicContentPipeline.ContentLayout.Resolve(download.url), HttpCompletionOption.ResponseHeadersRead))
				{
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
					{
						download.headers[header.Key] = string.Join(", ", header.Value);
					}
					if (!response.IsSuccessStatusCode)
					{
						throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
					}
					download.size = response.Content.Headers.ContentLength ?? -1;
					Directory.CreateDirectory(Path.GetDirectoryName(download.path));
					using (Stream body = await response.Content.ReadAsStreamAsync())
					using (FileStream file = File.Create(temp))
					{
						byte[] buffer = new byte[16384];
						int read;
						while ((read = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							file.Write(buffer, 0, read);
							download.bytes += read;
						}
					}
					File.Copy(temp, download.path, true);
				}
				download.state = DownloadState.Completed;
			}
			catch (Exception e)
			{
				download.error = e.Message;
			}
			finally
			{
				File.Delete(temp);
			}
		}
	}
}
