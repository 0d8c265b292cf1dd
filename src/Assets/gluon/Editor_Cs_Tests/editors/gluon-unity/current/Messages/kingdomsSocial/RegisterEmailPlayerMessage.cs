using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * RegisterEmailPlayerRequest/RegisterEmailPlayerResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(RegisterEmailPlayerMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new RegisterEmailPlayerMessage(request.loginId, request.email, request.password, request.gameId);
	 *
	 *
	 * m.Send(delegate(RegisterEmailPlayerMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see RegisterEmailPlayerRequest
	 * \see RegisterEmailPlayerResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class RegisterEmailPlayerMessage : GluonMessage<RegisterEmailPlayerRequest, RegisterEmailPlayerResponse>
	{
		public RegisterEmailPlayerMessage(string loginId, string email, string password, string gameId) : this(new RegisterEmailPlayerRequest(loginId, email, password, gameId))
		{
		}
		
		/// <summary>
		/// The request is handed to the base unchanged; it is checked by ValidateRequest.
		/// </summary>
		public RegisterEmailPlayerMessage(RegisterEmailPlayerRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(RegisterEmailPlayerMessage registerEmailPlayerMessage);
		
		public OnResponse onResponse;
		
		/// <summary>
		/// Replaces any earlier delegate; only one response callback is held per message.
		/// </summary>
		public void Send(OnResponse deleg)
		{
			this.onResponse = deleg;
			Send();
		}
		public void Send(OnResponse deleg, float timeout)
		{
			this.onResponse = deleg;
			Send(timeout);
		}
		
		/// <summary>
		/// Base completion runs before the delegate. A null delegate just skips the callback.
		/// </summary>
		protected override void CompleteRequest()
		{
			base.CompleteRequest();
			
			if(this.onResponse != null)
			{
				this.onResponse(this);
			}
		}
		
	 	/// <summary>
	 	/// All four fields must be non-null. Empty strings, including an empty password, pass this
	 	/// check.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.loginId == null)
	        {
	            return false;
	        }
	        if(request.email == null)
	        {
	            return false;
	        }
	        if(request.password == null)
	        {
	            return false;
	        }
	        if(request.gameId == null)
	        {
	            return false;
	        }
	        return true;
    	}
	}
}
