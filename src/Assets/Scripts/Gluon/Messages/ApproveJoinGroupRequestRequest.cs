/*
 * Carries a join-request id and a maximum group size for approving a join request, plus the
 * inherited passthrough. ToString prints the three values one per line.
 */
namespace zenmetor.Gluon {

    public class ApproveJoinGroupRequestRequest : AbstractGluonMessage {
        /// <summary>
        /// Replaces whatever passthrough the base constructor set with null. The other overload
        /// stores the caller's value instead.
        /// </summary>
        public ApproveJoinGroupRequestRequest(string requestId, int maxGroupSize) {
            this.requestId = requestId;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = null;
        }

        public ApproveJoinGroupRequestRequest(string requestId, int maxGroupSize, string passthrough) {
            this.requestId = requestId;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = passthrough;
        }

        public string requestId { get; set; }

        public int maxGroupSize { get; set; }

        public override string ToString() {
            string r = "ApproveJoinGroupRequestRequest: \n"
                     + "  requestId: " + requestId + "\n"
                     + "  maxGroupSize: " + maxGroupSize + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
