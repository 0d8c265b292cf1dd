namespace zenmetor.Gluon {

    public class ApplyDeltaToGroupAttributeResponse : AbstractGluonResponseMessage {

        public ApplyDeltaToGroupAttributeResponse() { }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public GroupAttribute attribute { get; set; }
    }
}
