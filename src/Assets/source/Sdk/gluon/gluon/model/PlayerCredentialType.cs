namespace zenmetor.Gluon
{
	/** What a player is searched by (SearchForPlayersRequest) and what an external credential is. */
	public enum PlayerCredentialType
	{
		PLAYER_ID,
		NICKNAME,
		DEVICE,
		EMAIL,
		FACEBOOK
	}
}
