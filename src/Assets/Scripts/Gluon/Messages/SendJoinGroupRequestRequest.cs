/*
 * Carries a group name and type, a maxGroupSize and the inherited passthrough. The constructors
 * store the size as given, without any range check.
 */
namespace zenmetor.Gluon {

    public class SendJoinGroupRequestRequest : AbstractGluonMessage {
        /// <summary>
        /// Forces passthrough to null after the base constructor has run. The four-argument
        /// overload stores the caller's value instead.
        /// </summary>
        public SendJoinGroupRequestRequest(string groupName, string groupType, int maxGroupSize) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = null;
        }

        public SendJoinGroupRequestRequest(string groupName, string groupType, int maxGroupSize, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.maxGroupSize = maxGroupSize;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public int maxGroupSize { get; set; }

        /// <summary>
        /// passthrough prints last, with no trailing newline, and a null value shows as an empty
        /// label.
        /// </summary>
        public override string ToString() {
            string r = "SendJoinGroupRequestRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  maxGroupSize: " + maxGroupSize + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
