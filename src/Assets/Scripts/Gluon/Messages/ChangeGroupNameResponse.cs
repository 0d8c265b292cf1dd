namespace zenmetor.Gluon {
    public class ChangeGroupNameResponse : AbstractGluonResponseMessage { }
}
