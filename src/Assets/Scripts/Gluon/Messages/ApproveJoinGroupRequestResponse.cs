/*
 * Holds the group name, type and request id of an approved join request, filled through setters
 * after the parameterless constructor.
 */
namespace zenmetor.Gluon {

    public class ApproveJoinGroupRequestResponse : AbstractGluonResponseMessage {
        public ApproveJoinGroupRequestResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public string requestId { get; set; }

        /// <summary>
        /// The inherited status text closes the dump.
        /// </summary>
        public override string ToString() {
            string r = "ApproveJoinGroupRequestResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  requestId: " + requestId + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
