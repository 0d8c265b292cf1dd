namespace zenmetor.Gluon {

    public class SetGroupStatusResponse : AbstractGluonResponseMessage {

        public SetGroupStatusResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string groupStatus { get; set; }
    }
}
