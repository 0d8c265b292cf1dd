namespace zenmetor.Gluon
{
	/** Which players a matchmaking query returns. */
	public enum PresenceType
	{
		ANY,
		ONLINE,
		OFFLINE
	}
}
