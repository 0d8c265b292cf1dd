namespace zenmetor.Gluon {
    public class SetGroupAttributesForGroupsResponse : AbstractGluonResponseMessage { }
}
