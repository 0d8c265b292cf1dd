/*
 * Plain data holder for a named event in a named calendar: a time span, an int timezone, tags, a
 * state and raw bytes. Values are set either through the full constructor or through the
 * parameterless one plus setters. ToString builds a multi-line text dump of every field. Nothing
 * here checks that endTime follows startTime.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon
{
    public class CalendarEvent
    {
        public CalendarEvent(string calendarName, string eventName, long startTime, long endTime, int timezone, 
                                List<string> tags, CalendarEventState state, byte[] data)
        {
            this.calendarName = calendarName;
            this.eventName = eventName;
            this.startTime = startTime;
            this.endTime = endTime;
            this.timezone = timezone;
            this.tags = tags;
            this.state = state;
            this.data = data;
        }

        public CalendarEvent() {}

        public string calendarName { get; set; }

        public string eventName { get; set; }

        public long startTime { get; set; }

        public long endTime { get; set; }

        public int timezone { get; set; }

        public List<string> tags { get; set; }

        public CalendarEventState state { get; set; }

        /// <summary>
        /// Concatenating a byte array prints its type name, System.Byte[], rather than its
        /// contents, and prints nothing when it is null.
        /// </summary>
        public byte[] data { get; set; }

        public override string ToString()
        {
            string tagString = string.Empty;
            // A null tag list prints as empty. Otherwise each tag is followed by one space, so
            // ["a","b"] gives "a b " with a trailing space.
            if (tags != null)
            {
                foreach (string tag in tags)
                {
                    tagString += tag + " ";
                }
            }

            string output = @"    calendarName: " + calendarName
                            + @"
    eventName: " + eventName
                            + @"
    startTime: " + startTime
                            + @"
    endTime: " + endTime
                            + @"
    timezone: " + timezone
                            + @"
    tags: " + tagString
                            + @"
    state: " + state
                            + @"
    data: " + data
                            + @"
";
            return output;
        }
    }
}
