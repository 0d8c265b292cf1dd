using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * GetCurrentUTCTimeRequest/GetCurrentUTCTimeResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(GetCurrentUTCTimeMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new GetCurrentUTCTimeMessage();
	 *
	 *
	 * m.Send(delegate(GetCurrentUTCTimeMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see GetCurrentUTCTimeRequest
	 * \see GetCurrentUTCTimeResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class GetCurrentUTCTimeMessage : GluonMessage<GetCurrentUTCTimeRequest, GetCurrentUTCTimeResponse>
	{
		/// <summary>
		/// The request has no fields, so this is the usual constructor.
		/// </summary>
		public GetCurrentUTCTimeMessage() : this(new GetCurrentUTCTimeRequest())
		{
		}
		
		public GetCurrentUTCTimeMessage(GetCurrentUTCTimeRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(GetCurrentUTCTimeMessage getCurrentUTCTimeMessage);
		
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
	 	/// There is nothing to check, so every request is accepted.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        return true;
    	}
	}
}
