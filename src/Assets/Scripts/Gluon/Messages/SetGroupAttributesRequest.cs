namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetGroupAttributesRequest : AbstractGluonMessage {

        public SetGroupAttributesRequest(string groupName, string groupType, List<GroupAttribute> attributes) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.passthrough = null;
        }

        public SetGroupAttributesRequest(string groupName, string groupType, List<GroupAttribute> attributes, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<GroupAttribute> attributes { get; set; }
    }
}
