/*
 * Carries what is needed to accept a group invitation: an invitiationId, a maxGroupSize and the
 * inherited passthrough, which both constructors assign. ToString renders the three values one per
 * line as a plain text dump.
 */
namespace zenmetor.Gluon {

    public class AcceptJoinGroupInviteRequest : AbstractGluonMessage {
        /// <summary>
        /// The base constructor runs first, so this overload then sets passthrough to null and
        /// replaces any value that constructor gave it.
        /// </summary>
        public AcceptJoinGroupInviteRequest(string invitiationId, int maxGroupSize) {
            this.invitiationId = invitiationId;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = null;
        }

        public AcceptJoinGroupInviteRequest(string invitiationId, int maxGroupSize, string passthrough) {
            this.invitiationId = invitiationId;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = passthrough;
        }

        public string invitiationId { get; set; }

        public int maxGroupSize { get; set; }

        public override string ToString() {
            string r = "AcceptJoinGroupInviteRequest: \n"
                     + "  invitiationId: " + invitiationId + "\n"
                     + "  maxGroupSize: " + maxGroupSize + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
