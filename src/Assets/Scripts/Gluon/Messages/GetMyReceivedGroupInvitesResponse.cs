/*
 * Holds the list of received group invites, assigned through the setter after the parameterless
 * constructor.
 */
using System.Collections.Generic;
using zenmetor.Gluon;

namespace zenmetor.Gluon {
    public class GetMyReceivedGroupInvitesResponse : AbstractGluonResponseMessage {
        public GetMyReceivedGroupInvitesResponse() { }

        public List<ReceivedGroupInvite> receivedGroupInvites { get; set; }

        public override string ToString() {

            string _receivedGroupInvites = string.Empty;
            // Each invite ends in a newline and the format adds one more. Two invites therefore
            // print as two lines, a blank line, then the status line. A null list prints the
            // header, a blank line and the status line.
            if (receivedGroupInvites != null) {
                foreach (ReceivedGroupInvite invite in receivedGroupInvites) {
                    _receivedGroupInvites += invite + "\n";
                }
            }

            string r = "GetMyReceivedGroupInvitesResponse: \n"
                     + "  receivedGroupInvites: \n" + _receivedGroupInvites + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
