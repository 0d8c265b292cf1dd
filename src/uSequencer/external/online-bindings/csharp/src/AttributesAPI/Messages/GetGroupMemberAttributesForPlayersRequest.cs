namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetGroupMemberAttributesForPlayersRequest : AbstractGluonMessage {

        public GetGroupMemberAttributesForPlayersRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetGroupMemberAttributesForPlayersRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public GetGroupMemberAttributesForPlayersRequest() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<string> playerIds { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
