namespace zenmetor.Gluon {
    public class SetMyGroupMemberAttributesRequest : AbstractGluonMessage { }
}
