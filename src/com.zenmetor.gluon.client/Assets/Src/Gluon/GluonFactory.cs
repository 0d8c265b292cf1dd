namespace zenmetor.Gluon
{
	public interface GluonFactory
	{
		Gluon Gluon { get; }
	}
}
