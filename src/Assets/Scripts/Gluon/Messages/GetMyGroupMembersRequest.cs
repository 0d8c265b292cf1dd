/*
 * Names a group by name and type and carries pageIndex and memberSize values, plus the inherited
 * passthrough. ToString prints all five values one per line.
 */
namespace zenmetor.Gluon {
    public class GetMyGroupMembersRequest : AbstractGluonMessage {
        public GetMyGroupMembersRequest(string groupName, string groupType, int pageIndex, int memberSize) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.pageIndex = pageIndex;
            this.memberSize = memberSize;
            passthrough = null;
        }

        /// <summary>
        /// This overload takes passthrough third, before pageIndex and memberSize, whereas the
        /// other request types put passthrough last. A call passing three strings and then two ints
        /// selects it.
        /// </summary>
        public GetMyGroupMembersRequest(string groupName, string groupType, string passthrough, int pageIndex, int memberSize) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.pageIndex = pageIndex;
            this.memberSize = memberSize;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public int pageIndex { get; set; }

        public int memberSize { get; set; }

        public override string ToString() {
            string r = "GetMyGroupMembersRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  pageIndex: " + pageIndex + "\n"
                     + "  memberSize: " + memberSize + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
