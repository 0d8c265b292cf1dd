namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetGroupMemberAttributesRequest : AbstractGluonMessage {

        public GetGroupMemberAttributesRequest(string groupName, string groupType, List<string> attributeNames) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetGroupMemberAttributesRequest(string groupName, string groupType, List<string> attributeNames, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public GetGroupMemberAttributesRequest() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
