namespace zenmetor.Gluon {

    public class SetGroupStatusRequest : AbstractGluonMessage {

        public SetGroupStatusRequest(string groupName, string groupType, string status) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.status = status;
            this.passthrough = null;
        }

        public SetGroupStatusRequest(string groupName, string groupType, string status, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.status = status;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string status { get; set; }
    }
}
