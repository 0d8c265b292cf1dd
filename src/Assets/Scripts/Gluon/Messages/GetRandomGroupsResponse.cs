namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetRandomGroupsResponse : AbstractGluonResponseMessage {

        public GetRandomGroupsResponse() { }

        public List<GroupSummary> groups { get; set; }
    }
}
