namespace zenmetor.Gluon {
    public class SetGroupStatusRequest : AbstractGluonMessage { }
}
