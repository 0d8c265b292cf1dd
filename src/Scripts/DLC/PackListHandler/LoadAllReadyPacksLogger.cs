/*
 * Logger singleton whose instances report under the name App.DLC.LoadAllReadyPacks.
 */
namespace DynamicContent
{
    public class LoadAllReadyPacksLogger : LoggerSingleton<LoadAllReadyPacksLogger>
    {
        public LoadAllReadyPacksLogger()
        {
            SetLoggerName("App.DLC.LoadAllReadyPacks");
        }
    }
}
