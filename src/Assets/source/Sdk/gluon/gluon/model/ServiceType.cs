namespace zenmetor.Gluon
{
	/** The service (blade) that ServiceAttached announces. */
	public enum ServiceType
	{
		LOBBY,
		ATTRIBUTES,
		WALLET,
		MAIL,
		CHAT,
		LEADERBOARD,
		MATCHMAKING,
		GROUP,
		DOCUMENT_STORAGE,
		ESCROW,
		CUSTOM_GAME_SERVER,
		CATALOG,
		CALENDAR
	}
}
