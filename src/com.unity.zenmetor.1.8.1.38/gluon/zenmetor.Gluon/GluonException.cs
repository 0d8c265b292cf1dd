namespace zenmetor.Gluon
{
	public class GluonException : System.Exception
	{
		
		private System.Exception _ex;
		
		public GluonException(string info) {
			_ex = new System.Exception(info);
		}
		
		public GluonException(System.Exception ex) {
			_ex = ex;
		}
		
		public GluonException(string msg, System.Exception ex) {
			_ex = new System.Exception(msg, ex);
		}
		
		public System.Exception exception {
			get {
				return _ex;
			}
		}
	}
}
