namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class DeleteGroupMemberAttributesRequest : AbstractGluonMessage {

        public DeleteGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public DeleteGroupMemberAttributesRequest(string groupName, string groupType, List<string> playerIds, List<string> attributeNames, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playerIds = playerIds;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public DeleteGroupMemberAttributesRequest() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<string> playerIds { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
