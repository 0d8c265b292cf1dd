/*
 * Carries a group type and the inherited passthrough for a sent-invites query. The short
 * constructor forces passthrough to null, and the long one takes the caller's value.
 */
namespace zenmetor.Gluon {

    public class GetMySentGroupInvitesRequest : AbstractGluonMessage {
        public GetMySentGroupInvitesRequest(string groupType) {
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetMySentGroupInvitesRequest(string groupType, string passthrough) {
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "GetMySentGroupInvitesRequest: \n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
