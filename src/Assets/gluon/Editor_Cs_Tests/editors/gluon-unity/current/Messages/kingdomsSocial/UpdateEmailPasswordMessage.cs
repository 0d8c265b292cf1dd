using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * UpdateEmailPasswordRequest/UpdateEmailPasswordResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(UpdateEmailPasswordMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new UpdateEmailPasswordMessage(request.email, request.oldPassword, request.newPassword, request.gameId);
	 *
	 *
	 * m.Send(delegate(UpdateEmailPasswordMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see UpdateEmailPasswordRequest
	 * \see UpdateEmailPasswordResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class UpdateEmailPasswordMessage : GluonMessage<UpdateEmailPasswordRequest, UpdateEmailPasswordResponse>
	{
		public UpdateEmailPasswordMessage(string email, string oldPassword, string newPassword, string gameId) : this(new UpdateEmailPasswordRequest(email, oldPassword, newPassword, gameId))
		{
		}
		
		/// <summary>
		/// The request is handed to the base unchanged; it is checked by ValidateRequest.
		/// </summary>
		public UpdateEmailPasswordMessage(UpdateEmailPasswordRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(UpdateEmailPasswordMessage updateEmailPasswordMessage);
		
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
	 	/// All four fields must be non-null. Identical old and new passwords are not rejected here.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.email == null)
	        {
	            return false;
	        }
	        if(request.oldPassword == null)
	        {
	            return false;
	        }
	        if(request.newPassword == null)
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
