namespace zenmetor.Gluon
{
	public enum GluonResponseStatus
	{
		SUCCESS,
		FAILURE
	}
}
