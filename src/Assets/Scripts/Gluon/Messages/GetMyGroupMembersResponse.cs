/*
 * Holds a group summary, the paging counts and the member list, all set through setters after
 * construction. ToString dumps them in that order and ends with the inherited status line.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetMyGroupMembersResponse : AbstractGluonResponseMessage {

        public GetMyGroupMembersResponse() { }

        public GroupSummary group { get; set; }

        public int pageIndex { get; set; }

        public int memberSize { get; set; }

        public int totalPages { get; set; }

        public long totalMemberSize { get; set; }

        public List<MyGroupMember> members { get; set; }

        public override string ToString() {

            string _members = string.Empty;
            // Each member ends in a newline and the format adds another, which leaves a blank line
            // before the status line. A null list leaves only that blank line. The group summary
            // prints on the line after its label.
            if (members != null) {
                foreach (MyGroupMember m in members) {
                    _members += m + "\n";
                }
            }

            string r = "GetMyGroupMembersResponse: \n"
                     + "  group: " + "\n" + group + "\n"
                     + "  pageIndex: " + pageIndex + "\n"
                     + "  memberSize: " + memberSize + "\n"
                     + "  totalPages: " + totalPages + "\n"
                     + "  totalMemberSize: " + totalMemberSize + "\n"
                     + "  members: \n" + _members + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
