namespace zenmetor.Gluon {
    public class SetGroupMemberAttributesResponse : AbstractGluonResponseMessage { }
}
