namespace zenmetor.Gluon
{
	/** The server's answer to a request that it could not read or route ("ersp"): it fails the oldest waiting request. */
	public class ErrorResponse : AbstractGluonResponseMessage { }
}
