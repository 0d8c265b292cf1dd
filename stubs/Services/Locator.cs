// Part of the stand-in for the game maker's geolocation plugin, written from the game's callers (ZenmetorAnalytics):
// the lookup service is not called; a started locator only records its start in the ServiceLog.
namespace Zenmetor.Geolocation
{
    public class Locator
    {
        readonly string _url;

        public Locator(string url)
        {
            _url = url;
        }

        public void Start()
        {
            ServiceLog.Add("Geolocation", "locator started (service " + _url + " not called)");
        }
    }
}
