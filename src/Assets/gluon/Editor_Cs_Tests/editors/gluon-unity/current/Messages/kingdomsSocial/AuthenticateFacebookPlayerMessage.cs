using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * AuthenticateFacebookPlayerRequest/AuthenticateFacebookPlayerResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(AuthenticateFacebookPlayerMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new AuthenticateFacebookPlayerMessage(request.loginId, request.accessToken, request.clientId, request.clientSecret, request.gameId);
	 *
	 *
	 * m.Send(delegate(AuthenticateFacebookPlayerMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see AuthenticateFacebookPlayerRequest
	 * \see AuthenticateFacebookPlayerResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class AuthenticateFacebookPlayerMessage : GluonMessage<AuthenticateFacebookPlayerRequest, AuthenticateFacebookPlayerResponse>
	{
		public AuthenticateFacebookPlayerMessage(string loginId, string accessToken, string clientId, string clientSecret, string gameId) : this(new AuthenticateFacebookPlayerRequest(loginId, accessToken, clientId, clientSecret, gameId))
		{
		}
		
		/// <summary>
		/// The request is handed to the base unchanged; it is checked by ValidateRequest.
		/// </summary>
		public AuthenticateFacebookPlayerMessage(AuthenticateFacebookPlayerRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(AuthenticateFacebookPlayerMessage authenticateFacebookPlayerMessage);
		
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
		/// Base completion runs first, so the delegate sees the message after base handling. A null
		/// delegate is allowed and just skips the callback.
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
	 	/// All five fields must be non-null. Empty strings pass this check.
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
