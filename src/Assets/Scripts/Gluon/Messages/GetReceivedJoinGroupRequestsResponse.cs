using System.Collections.Generic;
using zenmetor.Gluon;

namespace zenmetor.Gluon {
    /// <summary>
    /// Reply holding ReceivedJoinGroupRequest entries, one per line in ToString. A null list prints
    /// as an empty section.
    /// </summary>
    public class GetReceivedJoinGroupRequestsResponse : AbstractGluonResponseMessage {
        public GetReceivedJoinGroupRequestsResponse() { }

        public List<ReceivedJoinGroupRequest> requests { get; set; }

        public override string ToString() {

            string _requests = string.Empty;
            if (requests != null) {
                foreach (ReceivedJoinGroupRequest request in requests) {
                    _requests += request + "\n";
                }
            }

            string r = "GetReceivedJoinGroupRequestsResponse: \n"
                     + "  requests: \n" + _requests + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
