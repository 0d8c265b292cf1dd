/*
 * Holds the invitation id of a sent invitation. ToString prints it, then the inherited status
 * line.
 */
namespace zenmetor.Gluon {

    public class SendJoinGroupInviteResponse : AbstractGluonResponseMessage {
        public SendJoinGroupInviteResponse() { }

        public string invitationId { get; set; }

        public override string ToString() {
            string r = "SendJoinGroupInviteResponse: \n"
                     + "  invitationId: " + invitationId + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
