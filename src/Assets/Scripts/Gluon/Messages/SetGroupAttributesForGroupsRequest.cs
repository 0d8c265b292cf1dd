namespace zenmetor.Gluon {
    public class SetGroupAttributesForGroupsRequest : AbstractGluonMessage { }
}
