/*
 * Identifies one group invitation to delete by its invitiationId, with the inherited passthrough.
 * ToString prints both values on separate lines.
 */
namespace zenmetor.Gluon {

    public class DeleteJoinGroupInviteRequest : AbstractGluonMessage {
        /// <summary>
        /// Overrides any passthrough left by the base constructor with null. The other overload
        /// stores the caller's string.
        /// </summary>
        public DeleteJoinGroupInviteRequest(string invitiationId) {
            this.invitiationId = invitiationId;
            this.passthrough = null;
        }

        public DeleteJoinGroupInviteRequest(string invitiationId, string passthrough) {
            this.invitiationId = invitiationId;
            this.passthrough = passthrough;
        }

        public string invitiationId { get; set; }

        public override string ToString() {
            string r = "DeleteJoinGroupInviteRequest: \n"
                     + "  invitiationId: " + invitiationId + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
