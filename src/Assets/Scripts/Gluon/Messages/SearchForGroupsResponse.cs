namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SearchForGroupsResponse : AbstractGluonResponseMessage {

        public SearchForGroupsResponse() { }

        public List<GroupSummary> groups { get; set; }
    }
}
