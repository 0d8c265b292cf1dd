namespace zenmetor.Gluon {
    public class ChangeGroupNameRequest : AbstractGluonMessage { }
}
