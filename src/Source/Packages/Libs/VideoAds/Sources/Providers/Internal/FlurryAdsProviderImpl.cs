using Zenmetor.VideoAds.Providers;

namespace Zenmetor.VideoAds.Internal
{
    /// <summary>
    /// Zenmetor.VideoAds Flurry Provider Implementation. 
    /// Chain within Zenmetor.VideoAds.VideoAds,
    /// and then used to display and manage ads from the Flurry video provider.
    /// ALERT!!! Only VideoAds can use this class! Don't instantiate it from other places.
    /// </summary>
    public class FlurryAdsProviderImpl : IProviderImpl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Internal.FlurryAdsProviderImpl"/> class.
        /// </summary>
        /// <param name="apiKey">Flurry api key</param>
        /// <param name="adSpaceName">A Space name from Flurry</param>
        /// <param name="rewardAmount">Reward amount</param>
        public FlurryAdsProviderImpl(string apiKey, string adSpaceName, uint rewardAmount)
            : this(apiKey, adSpaceName, rewardAmount, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Internal.FlurryAdsProviderImpl"/> class.
        /// </summary>
        /// <param name="apiKey">Flurry api key</param>
        /// <param name="adSpaceName">A Space name from Flurry</param>
        /// <param name="rewardAmount">Reward amount</param>
		/// <param name="userId">User Id</param>
        public FlurryAdsProviderImpl(string apiKey, string adSpaceName, uint rewardAmount, string userId)
        {
            // The flag is static. The first instance configures Flurry and subscribes the reward
            // relay. Later instances skip this block, so their arguments go unused and their
            // onReward never fires.
            if (!_flurryAdsInitialized)
            {
                // for testing to know user's id in videoAds
                if (userId != null)
				{
					Zenmetor.FlurryAds.FlurryAds.SetUserID(userId);
				}

                Zenmetor.FlurryAds.FlurryAds.Init(apiKey, adSpaceName, rewardAmount);
                // The reward relay is attached here, not in Activate, so rewards are forwarded
                // whether or not this provider is active.
                Zenmetor.FlurryAds.FlurryAds.onReward += ResultDelegate;
                
				// for quicker access to testing and Debug
				_debugInfo = "\nFlurryAds\nApiKey:" + apiKey + "\nAdSpaceName:" + adSpaceName 
					+ "\nReward amount:" + rewardAmount 
						+ (userId != null ? "\nUser Id:" + userId : string.Empty ) ; 

                _flurryAdsInitialized = true;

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
			// This text is shared and static, so it always describes the first configuration.
			get { return _debugInfo; }
		}
		
				
        /// <summary>
        /// Activation the FlurryProvider.
        /// </summary>
        public void Activate()
        {
            // Each Activate adds one more subscription. Pair it with Deactivate, or events fire
            // once per extra call.
            Zenmetor.FlurryAds.FlurryAds.onStarted += FlurryAdsStarted;
            Zenmetor.FlurryAds.FlurryAds.onFinished += FlurryAdsFinished;
        }

        /// <summary>
        /// Deactivation the FlurryProvider.
        /// </summary>
        public void Deactivate()
        {
            Zenmetor.FlurryAds.FlurryAds.onStarted -= FlurryAdsStarted;
            Zenmetor.FlurryAds.FlurryAds.onFinished -= FlurryAdsFinished;
        }

        /// <summary>
        /// Show the ad if FlurryAds has one available.
        /// </summary>
        public void Show()
        {
            // With no ad available, nothing happens and no events fire.
            if (Zenmetor.FlurryAds.FlurryAds.IsAvailable())
            {
                Zenmetor.FlurryAds.FlurryAds.Show();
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
            get { return Zenmetor.FlurryAds.FlurryAds.IsAvailable(); }
        }

        /// <summary>
        /// Gets the expected reward amount.
        /// </summary>
        /// <returns>The expected reward.</returns>
        public uint GetExpectedReward()
        {
			return 1;
        }

        // for quick access to video events and debugging //
        /* events */
        private void FlurryAdsStarted()
        {
            if (onStarted != null)
                onStarted();
        }

        private void FlurryAdsFinished()
        {
            if (onFinished != null)
                onFinished();
        }

        private void ResultDelegate(uint amount)
        {
            if (onReward != null)
                onReward(amount);
        }
        // EOF for quick access to video events and debugging //

        private static bool _flurryAdsInitialized = false;
        private static string _debugInfo = string.Empty; // our debug info in Testing and Debug window

        
        // logger class
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.VideoAds.FlurryAdsProviderImpl");
            }
        }
    }
}
