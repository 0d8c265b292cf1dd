namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetCalendarEventsRequest : AbstractGluonMessage {

        public GetCalendarEventsRequest(List<string> calendarNames, long startTime, long endTime, int timezone, List<string> tagsFilter, List<CalendarEventState> stateFilter) {
            this.calendarNames = calendarNames;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tagsFilter = tagsFilter;
            this.stateFilter = stateFilter;
            this.passthrough = null;
        }

        public GetCalendarEventsRequest() { }

        public List<string> calendarNames { get; set; }
        public long startTime { get; set; }
        public long endTime { get; set; }
        public int timezone { get; set; }
        public List<string> tagsFilter { get; set; }
        public List<CalendarEventState> stateFilter { get; set; }
    }
}
