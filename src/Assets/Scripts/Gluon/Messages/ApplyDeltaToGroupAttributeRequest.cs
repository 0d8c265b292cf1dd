namespace zenmetor.Gluon {

    public class ApplyDeltaToGroupAttributeRequest : AbstractGluonMessage {

        public ApplyDeltaToGroupAttributeRequest(string groupName, string groupType, string attributeName, long delta) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeName = attributeName;
            this.delta = delta;
            this.passthrough = null;
        }

        public ApplyDeltaToGroupAttributeRequest(string groupName, string groupType, string attributeName, long delta, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributeName = attributeName;
            this.delta = delta;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
        public string attributeName { get; set; }
        public long delta { get; set; }
    }
}
