namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetSentJoinGroupRequestsResponse : AbstractGluonResponseMessage {

        public GetSentJoinGroupRequestsResponse() { }

        public List<SentJoinGroupRequest> requests { get; set; }
    }
}
