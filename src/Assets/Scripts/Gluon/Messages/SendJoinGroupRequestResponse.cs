/*
 * Holds the group name and type and a JoinGroupRequestStatus, all filled through setters. ToString
 * prints requestStatus using its own ToString text, just before the inherited status line.
 */
namespace zenmetor.Gluon {

    public class SendJoinGroupRequestResponse : AbstractGluonResponseMessage {
        public SendJoinGroupRequestResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public JoinGroupRequestStatus requestStatus { get; set; }

        public override string ToString() {
            string r = "SendJoinGroupRequestResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  requestStatus: " + requestStatus + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
