using zenmetor.Gluon;

public class ZenmetorOnLogger : LoggerSingleton<ZenmetorOnLogger> {
	public ZenmetorOnLogger() {
		SetLoggerName("ZenmetorOn");
	}
	
	public static void Log(LogLevel level, string format, params object[] args) {
		if(level == LogLevel.LOG_LEVEL_DEBUG) {
			I.Debug(() => string.Format(format, args));
		}
		else {
			I.Info(() => level + " " + string.Format(format, args));
		}
	}
}
