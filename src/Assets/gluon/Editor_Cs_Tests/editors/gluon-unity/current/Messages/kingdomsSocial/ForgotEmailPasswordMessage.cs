using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * ForgotEmailPasswordRequest/ForgotEmailPasswordResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(ForgotEmailPasswordMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new ForgotEmailPasswordMessage(request.email, request.gameId);
	 *
	 *
	 * m.Send(delegate(ForgotEmailPasswordMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see ForgotEmailPasswordRequest
	 * \see ForgotEmailPasswordResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class ForgotEmailPasswordMessage : GluonMessage<ForgotEmailPasswordRequest, ForgotEmailPasswordResponse>
	{
		public ForgotEmailPasswordMessage(string email, string gameId) : this(new ForgotEmailPasswordRequest(email, gameId))
		{
		}
		
		/// <summary>
		/// The request is handed to the base unchanged; it is checked by ValidateRequest.
		/// </summary>
		public ForgotEmailPasswordMessage(ForgotEmailPasswordRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(ForgotEmailPasswordMessage forgotEmailPasswordMessage);
		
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
	 	/// Only null is rejected; an empty email or game id passes.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.email == null)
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
