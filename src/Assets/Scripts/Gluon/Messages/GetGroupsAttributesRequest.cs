namespace zenmetor.Gluon {
    public class GetGroupsAttributesRequest : AbstractGluonMessage { }
}
