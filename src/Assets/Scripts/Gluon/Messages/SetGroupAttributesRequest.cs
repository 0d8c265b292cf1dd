namespace zenmetor.Gluon {
    public class SetGroupAttributesRequest : AbstractGluonMessage { }
}
