namespace zenmetor.Gluon {
    public class ChangeGroupOwnerResponse : AbstractGluonResponseMessage { }
}
