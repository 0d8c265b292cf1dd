namespace zenmetor.Gluon {
    public class GetGroupMemberAttributesForPlayersRequest : AbstractGluonMessage { }
}
