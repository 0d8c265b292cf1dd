/*
 * Logger singleton that registers under a fixed logger name.
 */
using UnityEngine;

namespace DynamicContent
{
	public class DCMLogger : LoggerSingleton<DCMLogger>
	{
		public DCMLogger()
		{
			SetLoggerName("App.DynamicContentManager");
		}
	}
}
