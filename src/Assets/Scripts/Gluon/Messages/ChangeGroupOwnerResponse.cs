namespace zenmetor.Gluon {

    public class ChangeGroupOwnerResponse : AbstractGluonResponseMessage {

        public ChangeGroupOwnerResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string newOwnerId { get; set; }
    }
}
