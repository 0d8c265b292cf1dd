/*
 * Holds the group name, group type and invitation id of an accepted invitation, all filled through
 * setters after the parameterless constructor.
 */
namespace zenmetor.Gluon {

    public class AcceptJoinGroupInviteResponse : AbstractGluonResponseMessage {
        public AcceptJoinGroupInviteResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public string invitationId { get; set; }

        /// <summary>
        /// The text from the inherited StatusToString closes the dump on its own indented line.
        /// </summary>
        public override string ToString() {
            string r = "AcceptJoinGroupInviteResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  invitationId: " + invitationId + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
