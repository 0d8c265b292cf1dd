namespace zenmetor.Gluon {
    public class GetSentJoinGroupRequestsRequest : AbstractGluonMessage { }
}
