namespace zenmetor.Gluon {

    public class GetCalendarEventResponse : AbstractGluonResponseMessage {

        public GetCalendarEventResponse() { }

        public CalendarEvent calendarEvent { get; set; }
    }
}
