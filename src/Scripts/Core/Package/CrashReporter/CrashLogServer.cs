using System;

namespace Zenmetor.CrashReporter
{
	/// <summary>
	/// Where crash reports are uploaded. The crash log site that the code names (crashlog.example) is never called:
	/// its address stands for NORMANDY_CRASHLOG_URL, else this machine (http://127.0.0.1:8000/).
	/// </summary>
	public static class CrashLogServer
	{
		public const string PRODUCTION_SITE = "http://crashlog.example/";

		private const string DEFAULT_SITE = "http://127.0.0.1:8000/";

		public static string Site
		{
			get
			{
				string fromEnvironment = Environment.GetEnvironmentVariable("NORMANDY_CRASHLOG_URL");
				string site = string.IsNullOrEmpty(fromEnvironment) ? DEFAULT_SITE : fromEnvironment;
				return site.EndsWith("/") ? site : site + "/";
			}
		}

		// The address that a report for siteAddress really goes to.
		public static string Resolve(string siteAddress)
		{
			if (siteAddress != null && siteAddress.StartsWith(PRODUCTION_SITE, StringComparison.OrdinalIgnoreCase))
			{
				return Site + siteAddress.Substring(PRODUCTION_SITE.Length);
			}
			return siteAddress;
		}
	}
}
