/*
 * Identifies one join request to delete by requestId, with the inherited passthrough. The
 * one-argument constructor sets passthrough to null, and the two-argument one takes it from the
 * caller.
 */
namespace zenmetor.Gluon {

    public class DeleteJoinGroupRequestRequest : AbstractGluonMessage {
        public DeleteJoinGroupRequestRequest(string requestId) {
            this.requestId = requestId;
            this.passthrough = null;
        }

        public DeleteJoinGroupRequestRequest(string requestId, string passthrough) {
            this.requestId = requestId;
            this.passthrough = passthrough;
        }

        public string requestId { get; set; }

        public override string ToString() {
            string r = "DeleteJoinGroupRequestRequest: \n"
                     + "  requestId: " + requestId + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
