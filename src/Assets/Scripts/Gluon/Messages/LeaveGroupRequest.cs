/*
 * Names a group to leave by name and type, with the inherited passthrough. ToString prints the
 * three values on separate lines.
 */
namespace zenmetor.Gluon {

    public class LeaveGroupRequest : AbstractGluonMessage {
        /// <summary>
        /// Overwrites any passthrough the base constructor set with null. The three-argument
        /// overload keeps the caller's string instead.
        /// </summary>
        public LeaveGroupRequest(string groupName, string groupType) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = null;
        }

        public LeaveGroupRequest(string groupName, string groupType, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "LeaveGroupRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
