/*
 * Wraps the native AdX calls in a static facade. Init forwards to the native initializer and then
 * sets a static flag, so later Init calls do nothing. The tracking methods pass straight through,
 * with purchase prices narrowed from decimal to float. AdXLogger only sets its logger name.
 */
namespace Zenmetor.AdX
{
    public class AdXLogger : LoggerSingleton<AdXLogger>
    {
        public AdXLogger()
        {
            SetLoggerName("Package.AdX");
        }
    }

    public class AdX
    {
        /// <summary>
        /// Set only after the native initializer returns. If that call throws, the flag stays false
        /// and a later Init call tries again.
        /// </summary>
        static bool _isInitialized = false;

        private static void ADX_initialize(string urlScheme, string clientId, string appleId, bool isUpgrade)
        {
            AdXNative.Initialize(urlScheme, clientId, appleId, isUpgrade);
        }

        private static void ADX_trackAction(string eventName)
        {
            AdXNative.TrackAction(eventName);
        }

        private static void ADX_trackSuccessfulPurchase(float itemPrice, string currencyCode)
        {
            AdXNative.TrackSuccessfulPurchase(itemPrice, currencyCode);
        }

        public static void Init(string urlScheme, string clientId, string appleId)
        {
            Init(urlScheme, clientId, appleId, false);
        }

        public static void Init(string urlScheme, string clientId, string appleId, bool isUpgrade)
        {
            if (!_isInitialized) {
                ADX_initialize(urlScheme, clientId, appleId, isUpgrade);
                _isInitialized = true;
            }
        }

        public static void TrackAction(string eventName)
        {
            ADX_trackAction(eventName);
        }

        public static void TrackSuccessfulPurchase(decimal price, string currencyCode)
        {
            // The cast can lose precision. For example, 19.99m becomes the nearest float, roughly
            // 19.9899998.
            ADX_trackSuccessfulPurchase((float)price, currencyCode);
        }
    }
}
