namespace zenmetor.Gluon {

    public class ChangeGroupNameResponse : AbstractGluonResponseMessage {

        public ChangeGroupNameResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string oldGroupName { get; set; }
    }
}
