namespace zenmetor.Gluon
{
	/** PENDING: the owner of a closed group must approve; ACCEPTED: the player joined an open group. */
	public enum JoinGroupRequestStatus
	{
		PENDING,
		ACCEPTED
	}
}
