namespace zenmetor.Gluon {
    public class LockAndGetAttributesRequest : AbstractGluonMessage { }
}
