namespace zenmetor.Gluon {

    public class CheckGroupNameRequest : AbstractGluonMessage {

        public CheckGroupNameRequest(string groupName, string groupType) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = null;
        }

        public CheckGroupNameRequest(string groupName, string groupType, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
