namespace zenmetor.Gluon {
    public class CheckGroupNameRequest : AbstractGluonMessage { }
}
