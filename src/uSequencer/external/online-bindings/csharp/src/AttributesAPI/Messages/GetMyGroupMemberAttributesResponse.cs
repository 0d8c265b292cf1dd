namespace zenmetor.Gluon {
    public class GetMyGroupMemberAttributesResponse : AbstractGluonResponseMessage { }
}
