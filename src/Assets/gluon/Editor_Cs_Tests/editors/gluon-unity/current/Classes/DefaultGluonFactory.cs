namespace zenmetor.Gluon
{
	/** \brief A factory class with a default builder.
	 * 
	 * \ingroup GluonPublic
	 */	
	public class DefaultGluonFactory : GluonFactory
	{
		public DefaultGluonFactory()
		{
		}

		/// <summary>
		/// Returns the shared Gluon.Instance, not an object owned by this factory.
		/// </summary>
		public Gluon Gluon { get { return Gluon.Instance; } }
	}
}
