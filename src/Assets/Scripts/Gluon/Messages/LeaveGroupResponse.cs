/*
 * Holds the name and type of the group left, filled through setters. The inherited status text
 * ends its dump.
 */
namespace zenmetor.Gluon {

    public class LeaveGroupResponse : AbstractGluonResponseMessage {
        public LeaveGroupResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "LeaveGroupResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
