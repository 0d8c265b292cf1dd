/*
 * Carries a group name and type and a player id, plus the inherited passthrough. The two
 * constructors assign the same three fields and differ only in passthrough.
 */
namespace zenmetor.Gluon {

    public class SendJoinGroupInviteRequest : AbstractGluonMessage {
        /// <summary>
        /// Replaces any passthrough the base constructor set with null.
        /// </summary>
        public SendJoinGroupInviteRequest(string groupName, string groupType, string playerId) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerId = playerId;
            this.passthrough = null;
        }

        public SendJoinGroupInviteRequest(string groupName, string groupType, string playerId, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerId = playerId;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public string playerId { get; set; }

        /// <summary>
        /// The fields print in constructor order, one per line, with passthrough last and no
        /// trailing newline.
        /// </summary>
        public override string ToString() {
            string r = "SendJoinGroupInviteRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  playerId: " + playerId + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
