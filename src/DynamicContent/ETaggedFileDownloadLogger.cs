/*
 * Singleton logger registered under a fixed name for tagged-file downloads.
 */
namespace DynamicContent
{
    public class ETaggedFileDownloadLogger : LoggerSingleton<ETaggedFileDownloadLogger>
    {
        public ETaggedFileDownloadLogger()
        {
            SetLoggerName("App.DownloadContentManager.ETaggedFileDownload");
        }
    }
}
