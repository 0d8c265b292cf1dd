using Zenmetor.VideoAds.Internal;

namespace Zenmetor.VideoAds.Providers
{
	/// <summary>
	/// Class with all the info needed for adding AdColonyProvider to VideoAds
	/// </summary>
	public class AdColonyProvider : IProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Providers.AdColonyProvider"/> class.
		/// </summary>
		/// <param name="adColonyAppVersion">AdColony app version</param>
		/// <param name="adColonyAppId">AdColony application ID</param>
		/// <param name="adColonyZoneId">AdColony zone ID</param>
		/// <param name="userId">User identifier.</param>
		public AdColonyProvider(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId, string userId, string[] additionalZonesToInit)
		{
			// Values are only stored here. AdColony is configured when Init builds the
			// implementation.
			_appVersion = adColonyAppVersion;
			_appId = adColonyAppId;
			_zoneId = adColonyZoneId;
			_userId = userId;
			// The array is kept by reference and may be null. The implementation copies it before
			// appending the main zone, so the caller's array is never changed.
			_additionalZonesToInit = additionalZonesToInit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Providers.AdColonyProvider"/> class.
		/// </summary>
		/// <param name="adColonyAppVersion">AdColony app version</param>
		/// <param name="adColonyAppId">AdColony application ID</param>
		/// <param name="adColonyZoneId">AdColony zone ID</param>
		/// <param name="userId">User identifier.</param>
		public AdColonyProvider(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId, string userId)
			: this(adColonyAppVersion, adColonyAppId, adColonyZoneId, userId, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Providers.AdColonyProvider"/> class.
		/// </summary>
		/// <param name="adColonyAppVersion">AdColony app version</param>
		/// <param name="adColonyAppId">AdColony application ID</param>
		/// <param name="adColonyZoneId">AdColony zone ID</param>
		public AdColonyProvider(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId)
			: this(adColonyAppVersion, adColonyAppId, adColonyZoneId, null)
		{
		}

		/// <summary>
		/// Init the AdColonyProvider.
		/// </summary>
		public IProviderImpl Init()
		{
			// Each call builds a new implementation, but only the first one in the process
			// configures AdColony. Settings passed on later calls are ignored.
			return new AdColonyProviderImpl(_appVersion, _appId, _zoneId, _userId, _additionalZonesToInit);
		}

		private class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.VideoAds.AdColonyProvider");
			}
		}

		private string _appVersion; //app version
		private string _appId; // Adcolony application ID
		private string _zoneId; // Zone ID
		private string _userId; // User ID
		private string[] _additionalZonesToInit;
	}
}
