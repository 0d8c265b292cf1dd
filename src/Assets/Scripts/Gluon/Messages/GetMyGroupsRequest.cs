/*
 * Carries a single group type and the inherited passthrough. The one-argument constructor sets
 * passthrough to null, and the other stores the given string.
 */
namespace zenmetor.Gluon {

    public class GetMyGroupsRequest : AbstractGluonMessage {
        public GetMyGroupsRequest(string groupType) {
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetMyGroupsRequest(string groupType, string passthrough) {
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "GetMyGroupsRequest: \n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
