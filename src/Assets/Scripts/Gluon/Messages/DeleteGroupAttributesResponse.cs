namespace zenmetor.Gluon {

    public class DeleteGroupAttributesResponse : AbstractGluonResponseMessage {

        public DeleteGroupAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
