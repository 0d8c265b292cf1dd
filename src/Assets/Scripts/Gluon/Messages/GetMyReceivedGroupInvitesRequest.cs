/*
 * Carries a group type and the inherited passthrough for a received-invites query. ToString prints
 * both, and a null passthrough appears as an empty value after its label.
 */
namespace zenmetor.Gluon {

    public class GetMyReceivedGroupInvitesRequest : AbstractGluonMessage {
        /// <summary>
        /// Sets passthrough to null over whatever the base constructor left.
        /// </summary>
        public GetMyReceivedGroupInvitesRequest(string groupType) {
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetMyReceivedGroupInvitesRequest(string groupType, string passthrough) {
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "GetMyReceivedGroupInvitesRequest: \n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
