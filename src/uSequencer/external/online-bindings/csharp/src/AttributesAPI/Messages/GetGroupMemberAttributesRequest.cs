namespace zenmetor.Gluon {
    public class GetGroupMemberAttributesRequest : AbstractGluonMessage { }
}
