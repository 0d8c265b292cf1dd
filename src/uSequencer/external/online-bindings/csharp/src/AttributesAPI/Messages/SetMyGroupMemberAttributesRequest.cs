namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetMyGroupMemberAttributesRequest : AbstractGluonMessage {

        public SetMyGroupMemberAttributesRequest(string groupName, string groupType, List<PlayerAttribute> attributes) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.passthrough = null;
        }

        public SetMyGroupMemberAttributesRequest(string groupName, string groupType, List<PlayerAttribute> attributes, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.passthrough = passthrough;
        }

        public SetMyGroupMemberAttributesRequest() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<PlayerAttribute> attributes { get; set; }
    }
}
