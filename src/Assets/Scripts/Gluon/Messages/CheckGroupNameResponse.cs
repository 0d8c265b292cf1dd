namespace zenmetor.Gluon {
    public class CheckGroupNameResponse : AbstractGluonResponseMessage { }
}
