namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetGroupsAttributesRequest : AbstractGluonMessage {

        public GetGroupsAttributesRequest(List<GroupDescriptor> groups, List<string> attributeNames) {
            this.groups = groups;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetGroupsAttributesRequest(List<GroupDescriptor> groups, List<string> attributeNames, string passthrough) {
            this.groups = groups;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public List<GroupDescriptor> groups { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
