namespace zenmetor.Gluon {

    public class GetGroupStatusRequest : AbstractGluonMessage {

        public GetGroupStatusRequest(string groupName, string groupType) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetGroupStatusRequest(string groupName, string groupType, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
