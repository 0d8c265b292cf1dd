namespace zenmetor.Gluon {

    public class GetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage {

        public GetMyGroupMemberAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public PlayerAndAttributes attributes { get; set; }
    }
}
