using UnityEngine;
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	/** \brief A class that wraps the 
	 * GetCalendarEventsRequest/GetCalendarEventsResponse
	 * pattern into a class, this makes making request much easier for the 
	 * end developer.
	 *
	 * Usage:
	 * \code
	 * void onResponse(GetCalendarEventsMessage m)
	 * {
	 *     // Look at the message.response for the response data
	 * }
	 *
	 * var m = new GetCalendarEventsMessage(request.calendarNames, request.startTime, request.endTime, request.timezone, request.tagsFilter, request.stateFilter);
	 *
	 *
	 * m.Send(delegate(GetCalendarEventsMessage m) {
	 * 		// Look at the message.response for the response data
	 * });
	 *
	 * \endcode
	 *
	 * \see GetCalendarEventsRequest
	 * \see GetCalendarEventsResponse
	 *
	 * \ingroup kingdomsSocial
	 */
	public class GetCalendarEventsMessage : GluonMessage<GetCalendarEventsRequest, GetCalendarEventsResponse>
	{
		public GetCalendarEventsMessage(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter) : this(new GetCalendarEventsRequest(calendarNames, startTime, endTime, timezone, tagsFilter, stateFilter))
		{
		}
		
		/// <summary>
		/// Uses a default request, so calendarNames and stateFilter must be non-null before Send or
		/// validation fails.
		/// </summary>
		public GetCalendarEventsMessage() : this(new GetCalendarEventsRequest())
		{
		}
		
		public GetCalendarEventsMessage(GetCalendarEventsRequest req) : base(req)
		{
		}
		
		public delegate void OnResponse(GetCalendarEventsMessage getCalendarEventsMessage);
		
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
	 	/// tagsFilter may be null, and the time range and timezone are not checked. An empty list
	 	/// passes as long as it is not null.
	 	/// </summary>
	 	protected override bool ValidateRequest()
	    {
	        if(request.calendarNames == null)
	        {
	            return false;
	        }
	        if(request.stateFilter == null)
	        {
	            return false;
	        }
	        return true;
    	}
	}
}
