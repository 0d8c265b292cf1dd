namespace zenmetor.Gluon {

    public class ChangeGroupNameRequest : AbstractGluonMessage {

        public ChangeGroupNameRequest(string groupName, string groupType, string newGroupName) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.newGroupName = newGroupName;
            this.passthrough = null;
        }

        public ChangeGroupNameRequest(string groupName, string groupType, string newGroupName, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.newGroupName = newGroupName;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string newGroupName { get; set; }
    }
}
