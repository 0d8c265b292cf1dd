using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * RegisterFacebookPlayerRequest/RegisterFacebookPlayerResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(RegisterFacebookPlayerMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new RegisterFacebookPlayerMessage(request.loginId, request.accessToken, request.clientId, request.clientSecret, request.gameId);
	 *
	 *
	 * m.Send(delegate(RegisterFacebookPlayerMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see RegisterFacebookPlayerRequest
	 * \see RegisterFacebookPlayerResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class RegisterFacebookPlayerMessage : GluonMessage<RegisterFacebookPlayerRequest, RegisterFacebookPlayerResponse>
	{
		public RegisterFacebookPlayerMessage(string loginId, string accessToken, string clientId, string clientSecret, string gameId) : this(new RegisterFacebookPlayerRequest(loginId, accessToken, clientId, clientSecret, gameId))
		{
		}
		
		/// <summary>
		/// The request is handed to the base unchanged; it is checked by ValidateRequest.
		/// </summary>
		public RegisterFacebookPlayerMessage(RegisterFacebookPlayerRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(RegisterFacebookPlayerMessage registerFacebookPlayerMessage);
		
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
	 	/// All five fields must be non-null. Empty strings pass, so an empty token reaches the
	 	/// server.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.loginId == null)
	        {
	            return false;
	        }
	        if(request.accessToken == null)
	        {
	            return false;
	        }
	        if(request.clientId == null)
	        {
	            return false;
	        }
	        if(request.clientSecret == null)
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
