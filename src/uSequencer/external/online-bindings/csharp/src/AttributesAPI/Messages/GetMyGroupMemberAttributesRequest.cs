namespace zenmetor.Gluon {
    public class GetMyGroupMemberAttributesRequest : AbstractGluonMessage { }
}
