namespace zenmetor.Gluon {
    public class GetGroupStatusRequest : AbstractGluonMessage { }
}
