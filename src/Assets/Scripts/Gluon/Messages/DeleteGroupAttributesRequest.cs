namespace zenmetor.Gluon {
    public class DeleteGroupAttributesRequest : AbstractGluonMessage { }
}
