namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetGroupsAttributesResponse : AbstractGluonResponseMessage {

        public GetGroupsAttributesResponse() { }

        public List<GroupAttributes> groupsAttributes { get; set; }
    }
}
