namespace zenmetor.Gluon {

    public class GetGroupStatusResponse : AbstractGluonResponseMessage {

        public GetGroupStatusResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string groupStatus { get; set; }
    }
}
