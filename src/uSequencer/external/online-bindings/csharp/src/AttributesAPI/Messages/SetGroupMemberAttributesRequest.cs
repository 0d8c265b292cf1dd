namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetGroupMemberAttributesRequest : AbstractGluonMessage {

        public SetGroupMemberAttributesRequest(string groupName, string groupType, List<PlayerAndAttributes> playersAndAttributes) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playersAndAttributes = playersAndAttributes;
            this.passthrough = null;
        }

        public SetGroupMemberAttributesRequest(string groupName, string groupType, List<PlayerAndAttributes> playersAndAttributes, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.playersAndAttributes = playersAndAttributes;
            this.passthrough = passthrough;
        }

        public SetGroupMemberAttributesRequest() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<PlayerAndAttributes> playersAndAttributes { get; set; }
    }
}
