/*
 * Names a group to delete by name and type, with the inherited passthrough. The two-argument
 * constructor sets passthrough to null and the three-argument one stores the given value.
 */
namespace zenmetor.Gluon {

    public class DeleteGroupRequest : AbstractGluonMessage {
        public DeleteGroupRequest(string groupName, string groupType) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = null;
        }

        public DeleteGroupRequest(string groupName, string groupType, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        /// <summary>
        /// A null passthrough prints as nothing after its label, because string concatenation
        /// treats null as empty.
        /// </summary>
        public override string ToString() {
            string r = "DeleteGroupRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
