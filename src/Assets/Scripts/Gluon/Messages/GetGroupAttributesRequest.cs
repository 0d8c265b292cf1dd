namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetGroupAttributesRequest : AbstractGluonMessage {

        public GetGroupAttributesRequest(string groupName, string groupType, List<string> attributeNames) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetGroupAttributesRequest(string groupName, string groupType, List<string> attributeNames, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<string> attributeNames { get; set; }
    }
}
