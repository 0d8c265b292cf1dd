namespace zenmetor.Gluon {

    public class GetAllGroupAttributesRequest : AbstractGluonMessage {

        public GetAllGroupAttributesRequest(string groupName, string groupType) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = null;
        }

        public GetAllGroupAttributesRequest(string groupName, string groupType, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }
        public string groupType { get; set; }
    }
}
