namespace zenmetor.Gluon {

    public class RemovePlayerFromGroupRequest : AbstractGluonMessage {

        public RemovePlayerFromGroupRequest(string groupName, string groupType, string playerId) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerId = playerId;
            this.passthrough = null;
        }

        public RemovePlayerFromGroupRequest(string groupName, string groupType, string playerId, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerId = playerId;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string playerId { get; set; }
    }
}
