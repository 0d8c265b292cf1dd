/*
 * Holds the request id of a deleted join request. ToString prints it, then the inherited status
 * line.
 */
namespace zenmetor.Gluon {

    public class DeleteJoinGroupRequestResponse : AbstractGluonResponseMessage {
        public DeleteJoinGroupRequestResponse() { }

        public string requestId { get; set; }

        public override string ToString() {
            string r = "DeleteJoinGroupRequestResponse: \n"
                     + "  requestId: " + requestId + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
