namespace zenmetor.Gluon {

    public class SearchForGroupsRequest : AbstractGluonMessage {

        public SearchForGroupsRequest(string groupType, string searchString, int maxGroupsToReturn) {
            this.groupType = groupType;
            this.searchString = searchString;
            this.maxGroupsToReturn = maxGroupsToReturn;
            this.passthrough = null;
        }

        public SearchForGroupsRequest(string groupType, string searchString, int maxGroupsToReturn, string passthrough) {
            this.groupType = groupType;
            this.searchString = searchString;
            this.maxGroupsToReturn = maxGroupsToReturn;
            this.passthrough = passthrough;
        }

        public string groupType { get; set; }
        public string searchString { get; set; }
        public int maxGroupsToReturn { get; set; }
    }
}
