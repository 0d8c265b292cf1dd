namespace zenmetor.Gluon {

    public class DeleteAllGroupAttributesResponse : AbstractGluonResponseMessage {

        public DeleteAllGroupAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
