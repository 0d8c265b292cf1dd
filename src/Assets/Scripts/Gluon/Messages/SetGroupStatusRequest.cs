namespace zenmetor.Gluon {

    public class SetGroupStatusRequest : AbstractGluonMessage {

        public SetGroupStatusRequest(string groupName, string groupType, string groupStatus) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.groupStatus = groupStatus;
            this.passthrough = null;
        }

        public SetGroupStatusRequest(string groupName, string groupType, string groupStatus, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.groupStatus = groupStatus;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string groupStatus { get; set; }
    }
}
