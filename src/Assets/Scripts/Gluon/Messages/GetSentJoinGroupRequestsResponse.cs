namespace zenmetor.Gluon {
    public class GetSentJoinGroupRequestsResponse : AbstractGluonResponseMessage { }
}
