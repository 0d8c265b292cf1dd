using UnityEngine;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * GetCalendarEventRequest/GetCalendarEventResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(GetCalendarEventMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new GetCalendarEventMessage(request.calendarName, request.eventName, request.timezone);
	 *
	 *
	 * m.Send(delegate(GetCalendarEventMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see GetCalendarEventRequest
	 * \see GetCalendarEventResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class GetCalendarEventMessage : GluonMessage<GetCalendarEventRequest, GetCalendarEventResponse>
	{
		public GetCalendarEventMessage(string calendarName, string eventName, int timezone) : this(new GetCalendarEventRequest(calendarName, eventName, timezone))
		{
		}
		
		/// <summary>
		/// Uses a default request, so calendarName and eventName must be non-null before Send or
		/// validation fails.
		/// </summary>
		public GetCalendarEventMessage() : this(new GetCalendarEventRequest())
		{
		}
		
		public GetCalendarEventMessage(GetCalendarEventRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(GetCalendarEventMessage getCalendarEventMessage);
		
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
	 	/// The timezone is not checked; only the two names must be non-null.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.calendarName == null)
	        {
	            return false;
	        }
	        if(request.eventName == null)
	        {
	            return false;
	        }
	        return true;
    	}
	}
}
