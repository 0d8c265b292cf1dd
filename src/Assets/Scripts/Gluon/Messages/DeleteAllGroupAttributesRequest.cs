namespace zenmetor.Gluon {
    public class DeleteAllGroupAttributesRequest : AbstractGluonMessage { }
}
