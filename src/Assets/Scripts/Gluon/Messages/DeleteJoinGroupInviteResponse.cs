/*
 * Holds the invitation id of a deleted invitation. ToString prints it, followed by the inherited
 * status line.
 */
namespace zenmetor.Gluon {

    public class DeleteJoinGroupInviteResponse : AbstractGluonResponseMessage {
        public DeleteJoinGroupInviteResponse() { }

        public string invitationId { get; set; }

        public override string ToString() {
            string r = "DeleteJoinGroupInviteResponse: \n"
                     + "  invitationId: " + invitationId + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
