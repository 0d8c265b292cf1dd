namespace zenmetor.Gluon {

    public class ChangeGroupOwnerRequest : AbstractGluonMessage {

        public ChangeGroupOwnerRequest(string groupName, string groupType, string newOwnerId) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.newOwnerId = newOwnerId;
            this.passthrough = null;
        }

        public ChangeGroupOwnerRequest(string groupName, string groupType, string newOwnerId, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.newOwnerId = newOwnerId;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string newOwnerId { get; set; }
    }
}
