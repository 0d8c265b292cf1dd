namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetGroupAttributesForGroupsRequest : AbstractGluonMessage {

        public SetGroupAttributesForGroupsRequest(List<GroupAttributes> groupsAttributes) {
            this.groupsAttributes = groupsAttributes;
            this.passthrough = null;
        }

        public SetGroupAttributesForGroupsRequest(List<GroupAttributes> groupsAttributes, string passthrough) {
            this.groupsAttributes = groupsAttributes;
            this.passthrough = passthrough;
        }

        public List<GroupAttributes> groupsAttributes { get; set; }
    }
}
