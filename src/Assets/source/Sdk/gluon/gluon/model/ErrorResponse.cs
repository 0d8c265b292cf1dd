namespace zenmetor.Gluon
{
	/** The server's answer to a request that it could not read or route ("ersp"): it fails the oldest waiting request. */
	public class ErrorResponse : AbstractGluonResponseMessage
	{
		public ErrorResponse() {}

		public override string ToString()
		{
			return "ErrorResponse: \n  " + StatusToString();
		}
	}
}
