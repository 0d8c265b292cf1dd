using System;

namespace Zenmetor
{
	/// <summary>
	/// UI alert view wrapper.
	/// </summary>
	public static class NativeMessage 
	{
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName ("Package.NativeMessage");
			}
		}
		
		/// <summary>
		/// Shows an alert with specified message and title and invokes the eventHandler with the index of the chosen button
		/// </summary>
		/// <param name="title">Text in bold at the top of the alert</param>
		/// <param name="message">Text below the title of the alert</param>
		/// <param name="eventHandler">Called when a button is chosen. The parameter of the handler is the index of the button in the array.</param>
		/// <param name="buttonTitles">Response buttons that will be shown within the alert.  For each provided string, one button will be created that contains the provided text.</param>
		public static void ShowAlert(string title, string message, System.Action<int> eventHandler, params string[] buttonTitles)
		{
			ShowAlertASyncImpl(title, message, eventHandler, buttonTitles);
		}
		
		public static int ShowAlertSync(string title, string message, params string[] buttonTitles)
		{
			return ShowAlertSyncImpl(title, message, buttonTitles);
		}
		
		public static void ShowMessageBox(string message)
		{
			// A null handler is allowed; the async path checks for it before calling.
			ShowAlert("Alert", message, null, new [] {"OK"});
		}
		
		public static void ShowMessageBoxSync(string message)
		{
			ShowAlertSync("Alert", message, new [] {"OK"});
		}
		
		/// <summary>
		/// No alert is shown. A non-null handler is called at once with 0, as if the first button
		/// were chosen.
		/// </summary>
		private static void ShowAlertASyncImpl(string title, string message, System.Action<int> eventHandler, params string[] buttonTitles)
		{
			if (eventHandler != null)
			{
				eventHandler(0);
			}
		}
		
		/// <summary>
		/// Always returns 0, the index of the first button.
		/// </summary>
		private static int ShowAlertSyncImpl(string title, string message, params string[] buttonTitles)
		{
			return 0;
		}
	}
	
}
