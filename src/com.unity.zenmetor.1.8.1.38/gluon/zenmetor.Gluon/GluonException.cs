/*
 * Wraps a message, an inner exception or both as the library's error type, and keeps a
 * System.Exception, either newly built or the given one, readable through the exception property.
 */
namespace zenmetor.Gluon
{
	public class GluonException : System.Exception
	{
		
		private System.Exception _ex;
		
		public GluonException(string info) : base(info) {
			_ex = new System.Exception(info);
		}
		
		public GluonException(System.Exception ex) : base(ex == null ? null : ex.Message, ex) {
			_ex = ex;
		}
		
		public GluonException(string msg, System.Exception ex) : base(msg, ex) {
			_ex = new System.Exception(msg, ex);
		}
		
		public System.Exception exception {
			get {
				return _ex;
			}
		}
	}
}
