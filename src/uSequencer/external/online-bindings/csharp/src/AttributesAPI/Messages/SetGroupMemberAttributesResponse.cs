namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetGroupMemberAttributesResponse : AbstractGluonResponseMessage {

        public SetGroupMemberAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public List<PlayerInfo> members { get; set; }
    }
}
