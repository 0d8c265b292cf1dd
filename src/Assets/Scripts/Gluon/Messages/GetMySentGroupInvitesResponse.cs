/*
 * Holds the list of sent group invites, filled through the setter. ToString lists one invite per
 * line, then a blank line from the format itself, then the inherited status line. A null list
 * skips only the invite lines.
 */
using System.Collections.Generic;
using zenmetor.Gluon;

namespace zenmetor.Gluon {
    public class GetMySentGroupInvitesResponse : AbstractGluonResponseMessage {
        public GetMySentGroupInvitesResponse() { }

        public List<SentGroupInvite> sentGroupInvites { get; set; }

        public override string ToString() {

            string _sentGroupInvites = string.Empty;
            if (sentGroupInvites != null) {
                foreach (SentGroupInvite s in sentGroupInvites) {
                    _sentGroupInvites += s + "\n";
                }
            }

            string r = "GetMySentGroupInvitesResponse: \n"
                     + "  sentGroupInvites: \n" + _sentGroupInvites + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
