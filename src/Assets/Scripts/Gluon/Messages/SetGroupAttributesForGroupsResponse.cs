namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetGroupAttributesForGroupsResponse : AbstractGluonResponseMessage {

        public SetGroupAttributesForGroupsResponse() { }

        public List<GroupDescriptor> groups { get; set; }
    }
}
