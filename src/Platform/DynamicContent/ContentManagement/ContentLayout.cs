using System;
using System.Text;
using Zenmetor.UnityBuildSystem;
using UnityEngine;

namespace Zenmetor.DynamicContentPipeline
{
	// Where content lives on the content server: {base}/{platform}/ForcedUpdate.xml, the A/B decision table at
	// {base}/{platform}/{version}/ABTesting.xml; config and pack urls come from that table.
	public static class ContentLayout
	{
		// The content host that the game's urls name; it is never called: requests go to host instead.
		public const string PRODUCTION_HOST = "http://content.example";

		private static string _host;

		// The content server that answers for PRODUCTION_HOST: NORMANDY_CONTENT_URL, else http://127.0.0.1:8000.
		public static string host
		{
			get
			{
				if (_host == null)
				{
					string fromEnvironment = Environment.GetEnvironmentVariable("NORMANDY_CONTENT_URL");
					_host = string.IsNullOrEmpty(fromEnvironment) ? "http://127.0.0.1:8000" : fromEnvironment;
				}
				return _host;
			}
			set { _host = value != null ? value.TrimEnd('/') : null; }
		}

		// The url that a request for url really goes to.
		public static string Resolve(string url)
		{
			if (url != null && url.StartsWith(PRODUCTION_HOST, StringComparison.OrdinalIgnoreCase))
			{
				return host + url.Substring(PRODUCTION_HOST.Length);
			}
			return url;
		}

		public static string platformDirectory
		{
			get { return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android"; }
		}

		public static string[] CreateUrlToABTesting(string[] baseUrls)
		{
			string[] result = new string[baseUrls.Length];
			for (int i = 0; i < baseUrls.Length; i++)
			{
				result[i] = Concat(baseUrls[i], platformDirectory, BuildInfo.bundleShortVersionString, "ABTesting.xml");
			}
			return result;
		}

		public static string[] CreateUrlToForcedUpdate(string[] baseUrls)
		{
			string[] result = new string[baseUrls.Length];
			for (int i = 0; i < baseUrls.Length; i++)
			{
				result[i] = Concat(baseUrls[i], platformDirectory, "ForcedUpdate.xml");
			}
			return result;
		}

		// Joins parts of a url or path with single slashes.
		public static string Concat(params string[] parts)
		{
			StringBuilder result = new StringBuilder();
			foreach (string part in parts)
			{
				if (string.IsNullOrEmpty(part))
				{
					continue;
				}
				if (result.Length > 0)
				{
					result.Append('/');
					result.Append(part.Trim('/'));
				}
				else
				{
					result.Append(part.TrimEnd('/'));
				}
			}
			return result.ToString();
		}
	}
}
