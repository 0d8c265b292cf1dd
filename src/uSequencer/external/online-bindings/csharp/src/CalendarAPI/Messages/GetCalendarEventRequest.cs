namespace zenmetor.Gluon {

    public class GetCalendarEventRequest : AbstractGluonMessage {

        public GetCalendarEventRequest(string calendarName, string eventName, int timezone) {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.timezone = timezone;
            this.passthrough = null;
        }

        public GetCalendarEventRequest() { }

        public string calendarName { get; set; }
        public string eventName { get; set; }
        public int timezone { get; set; }
    }
}
