namespace zenmetor.Gluon {
    public class GetGroupStatusResponse : AbstractGluonResponseMessage { }
}
