/// <summary>
/// Logger singleton whose constructor names its logger "Other.Util".
/// </summary>
internal class UtilLog : LoggerSingleton<UtilLog>
{
    public UtilLog()
    {
        SetLoggerName("Other.Util");
    }
}
