namespace zenmetor.Gluon {
    public class SetGroupStatusResponse : AbstractGluonResponseMessage { }
}
