namespace zenmetor.Gluon {
    /// <summary>
    /// Request filtered by groupType only. The one-argument overload leaves passthrough null, and
    /// the two-argument one sets it.
    /// </summary>
    public class GetReceivedJoinGroupRequestsRequest : AbstractGluonMessage {
        public GetReceivedJoinGroupRequestsRequest(string groupType) {
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetReceivedJoinGroupRequestsRequest(string groupType, string passthrough) {
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "GetReceivedJoinGroupRequestsRequest: \n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
