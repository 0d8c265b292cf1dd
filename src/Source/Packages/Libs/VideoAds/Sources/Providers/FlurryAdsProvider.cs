using Zenmetor.VideoAds.Internal;

namespace Zenmetor.VideoAds.Providers
{
    /// <summary>
    /// Class with all the info needed for adding FlurryAdsProvider to VideoAds
    /// </summary>
    public class FlurryAdsProvider : IProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Providers.FlurryAdsProvider"/> class.
        /// </summary>
        /// <param name="apiKey">Flurry application ID</param>
        /// <param name="adSpaceName">AdSpace name.</param>
        /// <param name="rewardAmount">Reward amount.</param>
		/// <param name="userId">if we want to know user's Id in debug: find user Id in logs during testing, specify it </param>
        public FlurryAdsProvider(string apiKey, string adSpaceName, uint rewardAmount, string userId)
        {
            // Values are only stored here. Nothing reaches Flurry until Init.
            _apiKey = apiKey;
            _adSpaceName = adSpaceName;
            _rewardAmount = rewardAmount;
			// Null leaves the Flurry user ID unset.
			_userId = userId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zenmetor.VideoAds.Providers.FlurryAdsProvider"/> class.
        /// </summary>
        /// <param name="apiKey">Flurry application ID</param>
        /// <param name="adSpaceName">AdSpace name.</param>
        /// <param name="rewardAmount">Reward amount.</param>
        public FlurryAdsProvider(string apiKey, string adSpaceName, uint rewardAmount)
            : this(apiKey, adSpaceName, rewardAmount, null)
        {
        }

        /// <summary>
        /// Init this FlurryAdsProvider.
        /// </summary>
        public IProviderImpl Init()
        {
            // Each call builds a new implementation, but only the first one built in the process
            // configures Flurry. Settings passed on later calls are ignored.
            return new FlurryAdsProviderImpl(_apiKey, _adSpaceName, _rewardAmount, _userId);
        }

        private class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.VideoAds.FlurryAdsProvider");
            }
        }

        private string _apiKey; // Flurry application ID
        private string _adSpaceName; // A Space Name
        private uint _rewardAmount; // how much reward user will want
        private string _userId; // user id
    }
}
