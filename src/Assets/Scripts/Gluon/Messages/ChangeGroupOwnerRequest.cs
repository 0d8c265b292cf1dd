namespace zenmetor.Gluon {
    public class ChangeGroupOwnerRequest : AbstractGluonMessage { }
}
