namespace zenmetor.Gluon {

    public class SetGroupAttributesResponse : AbstractGluonResponseMessage {

        public SetGroupAttributesResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
