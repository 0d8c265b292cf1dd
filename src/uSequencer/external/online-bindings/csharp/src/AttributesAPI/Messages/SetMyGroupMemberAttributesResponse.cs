namespace zenmetor.Gluon {
    public class SetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage { }
}
