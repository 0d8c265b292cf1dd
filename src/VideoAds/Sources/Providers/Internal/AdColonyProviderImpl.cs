using Zenmetor.VideoAds.Providers;

namespace Zenmetor.VideoAds.Internal
{
	/// <summary>
	/// Zenmetor.VideoAds Adcolony Provider Implementation. Chain within Zenmetor.VideoAds.VideoAds,
    /// and then used to display and manage ads from the Adcolony video provider.
	/// ALERT!!! Only VideoAds can use this class! Don't instantiate it from other places.
	/// </summary>
	public class AdColonyProviderImpl : IProviderImpl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Internal.AdColonyProviderImpl"/> class.
		/// </summary>
		/// <param name="adColonyAppVersion">Adcolony app version</param>
		/// <param name="adColonyAppId">Adcolony application ID</param>
		/// <param name="adColonyZoneId">Adcolony zone ID</param>
		public AdColonyProviderImpl(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId)
			: this(adColonyAppVersion, adColonyAppId, adColonyZoneId, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Internal.AdColonyProviderImpl"/> class.
		/// </summary>
		/// <param name="adColonyAppVersion">Adcolony app version</param>
		/// <param name="adColonyAppId">Adcolony application ID</param>
		/// <param name="adColonyZoneId">Adcolony zone ID</param>
		/// <param name="userId">very useful in debug: find user Id in logs during testing</param>
		public AdColonyProviderImpl(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId, string userId)
			: this(adColonyAppVersion, adColonyAppId, adColonyZoneId, userId, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Internal.AdColonyProviderImpl"/> class.
		/// If AdColony is not initialized yet, configures it and subscribes on result delegate.
		/// </summary>
		/// <param name="adColonyAppVersion">Adcolony app version</param>
		/// <param name="adColonyAppId">Adcolony application ID</param>
		/// <param name="adColonyZoneId">Adcolony zone ID</param>
		/// <param name="userId">very useful in debug: find user Id in logs during testing</param>
		public AdColonyProviderImpl(string adColonyAppVersion, string adColonyAppId, string adColonyZoneId, string userId, string[] additionalZonesToInit)
		{
			// The flag is static. Only the first instance sets the custom ID, configures zones and
			// subscribes the reward relay. Later instances reuse that setup and their arguments go
			// unused.
			if (!_adColonyInitialized)
			{
				if (userId != null)
				{
					AdColony.SetCustomID(userId);
				}
				
				// The main zone always goes last. Additional zones {"a","b"} with main zone "m"
				// configure {"a","b","m"}. Null or empty configures just {"m"}.
				if (additionalZonesToInit != null && additionalZonesToInit.Length > 0)
				{
					// we copy these because we're going to add _another_ zone ID for the main zone used with this provider
					string[] allZonesToInit = new string[additionalZonesToInit.Length + 1];
					System.Array.Copy(additionalZonesToInit, allZonesToInit, additionalZonesToInit.Length);
					allZonesToInit[additionalZonesToInit.Length] = adColonyZoneId;
					additionalZonesToInit = allZonesToInit;
				}
				else
				{
					additionalZonesToInit = new string[] { adColonyZoneId };
				}

				// This field is static, so every instance shows ads and checks availability in the
				// first configured main zone.
				_adColonyZoneId = adColonyZoneId;
				AdColony.Configure(adColonyAppVersion, adColonyAppId, additionalZonesToInit);
				// The reward relay is subscribed here rather than in Activate, so rewards are
				// forwarded even while this provider is inactive.
				AdColony.OnV4VCResult += AdColonyResultDelegate;

				// for quicker access to testing results and Debug
				_debugInfo = "\nAdColony\nAppVersion:" + adColonyAppVersion + "\nApplication Id:" +
					adColonyAppId + "\nZone Id:" + adColonyZoneId +
					(userId != null ? "\nUser Id:" + userId : string.Empty);

				_adColonyInitialized = true;
			}
		}

		public event System.Action onStarted;
		public event System.Action onFinished;
		public event System.Action<uint> onReward;

		/// <summary>
		/// Our debug info in Testing and Debug window
		/// </summary>
		public string debugInfo
		{
			get { return _debugInfo; }
		}

		/// <summary>
		/// Adcolony's Activate.
		/// </summary>
		public void Activate()
		{
			// Pair each Activate with Deactivate. Repeated Activate calls duplicate the
			// subscriptions.
			AdColony.OnVideoStarted += AdColonyVideoStarted;
			AdColony.OnVideoFinished += AdColonyVideoFinished;
		}

		/// <summary>
		/// Adcolony's Deactivate.
		/// </summary>
		public void Deactivate()
		{
			AdColony.OnVideoStarted -= AdColonyVideoStarted;
			AdColony.OnVideoFinished -= AdColonyVideoFinished;
		}

		/// <summary>
		/// Show the ad if it is available in the AdColony zone.
		/// </summary>
		public void Show()
		{
			if (AdColony.IsV4VCAvailable(_adColonyZoneId)) 
			{
				AdColony.ShowV4VC(false, _adColonyZoneId);
			}
		}

		/// <summary>
		/// Checks if provider has an Ad available.
		/// </summary>
		/// <value>
		/// Returns <c>true</c> if <see cref="Zenmetor.VideoAds.Providers.IProviderImpl.isAvailable"/>;
		/// otherwise, <c>false</c>.
		/// </value>
		public bool isAvailable
		{
			get 
			{
				return AdColony.IsV4VCAvailable(_adColonyZoneId);
			}
		}

		/// <summary>
		/// Gets the expected reward amount.
		/// </summary>
		/// <returns>The expected reward.</returns>
		public uint GetExpectedReward()
		{
			return (uint)AdColony.GetV4VCAmount();
		}

		// for quick access to video events and debugging //
		/* events */
		private void AdColonyVideoStarted()
		{
			if (onStarted != null)
				onStarted();
		}

		/// <summary>
		/// adShown is ignored, so onFinished fires either way.
		/// </summary>
		private void AdColonyVideoFinished(bool adShown)
		{
			if (onFinished != null)
				onFinished();
		}

		/* callbacks */
		private void AdColonyResultDelegate(bool success, string name, int amount)
		{
			// A failed result raises nothing.
			if (success)
			{
				if (onReward != null)
				{
					onReward((uint)amount);
				}
			}
		}
		// EOF for quick access to video events and debugging //

		private static bool _adColonyInitialized = false;
		private static string _debugInfo = string.Empty; // our debug info in Testing and Debug window
		private static string _adColonyZoneId;

		// logger class
		private class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.VideoAds.AdColonyProviderImpl");
			}
		}
	}
}
