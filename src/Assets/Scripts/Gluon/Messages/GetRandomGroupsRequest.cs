namespace zenmetor.Gluon {

    public class GetRandomGroupsRequest : AbstractGluonMessage {

        public GetRandomGroupsRequest(string groupType, int numGroups) {
            this.groupType = groupType;
            this.numGroups = numGroups;
            this.passthrough = null;
        }

        public GetRandomGroupsRequest(string groupType, int numGroups, string passthrough) {
            this.groupType = groupType;
            this.numGroups = numGroups;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }
        public int numGroups { get; set; }
    }
}
