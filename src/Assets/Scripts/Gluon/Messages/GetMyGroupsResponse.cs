/*
 * Holds a list of group summaries set after construction and prints each one on its own line,
 * followed by a blank line and the inherited status line. A null list prints only the header, the
 * blank line and the status line.
 */
using System.Collections.Generic;
using zenmetor.Gluon;

namespace zenmetor.Gluon {
    public class GetMyGroupsResponse : AbstractGluonResponseMessage {
        public GetMyGroupsResponse() { }

        public List<GroupSummary> groups { get; set; }

        public override string ToString() {

            string _groups = string.Empty;
            if (groups != null) {
                foreach (GroupSummary g in groups) {
                    _groups += g + "\n";
                }
            }

            string r = "GetMyGroupsResponse: \n"
                     + "  groups: \n" + _groups + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
