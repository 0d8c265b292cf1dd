namespace zenmetor.Gluon {

    public class CheckGroupNameResponse : AbstractGluonResponseMessage {

        public CheckGroupNameResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public bool available { get; set; }
    }
}
