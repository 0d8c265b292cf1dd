namespace zenmetor.Gluon
{
	public enum LoginType
	{
		NONE,
		DEVICE,
		EMAIL,
		FACEBOOK
	}
}
