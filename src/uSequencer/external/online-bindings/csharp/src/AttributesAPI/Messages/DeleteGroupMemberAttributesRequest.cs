namespace zenmetor.Gluon {
    public class DeleteGroupMemberAttributesRequest : AbstractGluonMessage { }
}
