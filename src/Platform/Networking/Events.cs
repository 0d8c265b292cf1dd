using System;

namespace Zenmetor.Platform
{
	// The device's notices to the app: the platform's low-memory warning is passed on to whoever listens.
	public static class Events
	{
		public static event Action onReceivedMemoryWarning;

		public static void ReceivedMemoryWarning()
		{
			Action handler = onReceivedMemoryWarning;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
