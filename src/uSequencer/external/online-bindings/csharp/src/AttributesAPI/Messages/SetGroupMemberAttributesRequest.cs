namespace zenmetor.Gluon {
    public class SetGroupMemberAttributesRequest : AbstractGluonMessage { }
}
