/*
 * Logger singleton whose instances report under the name App.DynamicConent.PackListHandler.
 */
namespace DynamicContent
{

    public class PackListHandlerLogger : LoggerSingleton<PackListHandlerLogger>
    {
        public PackListHandlerLogger()
        {
            SetLoggerName("App.DynamicConent.PackListHandler");
        }
    }

}
