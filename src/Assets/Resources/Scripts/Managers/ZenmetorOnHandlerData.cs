using System;

/// <summary>
/// What the online service has learnt in this run: the server time and the last hard-currency gift received.
/// </summary>
public class ZenmetorOnHandlerData {
	public DateTime lastServerTimeUtc                           = DateTime.MinValue;
	public int lastGift                                         = 0;
}
