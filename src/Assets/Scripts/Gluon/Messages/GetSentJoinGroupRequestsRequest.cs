namespace zenmetor.Gluon {

    public class GetSentJoinGroupRequestsRequest : AbstractGluonMessage {

        public GetSentJoinGroupRequestsRequest(string groupType) {
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetSentJoinGroupRequestsRequest(string groupType, string passthrough) {
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }
    }
}
