namespace zenmetor.Gluon {

    public class SetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage {

        public SetMyGroupMemberAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public PlayerInfo memberInfo { get; set; }
    }
}
