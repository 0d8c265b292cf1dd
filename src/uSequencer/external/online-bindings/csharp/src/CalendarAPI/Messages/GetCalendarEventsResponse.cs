namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetCalendarEventsResponse : AbstractGluonResponseMessage {

        public GetCalendarEventsResponse() { }

        public List<CalendarEvent> events { get; set; }
    }
}
