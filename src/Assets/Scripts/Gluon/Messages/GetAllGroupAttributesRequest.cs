namespace zenmetor.Gluon {
    public class GetAllGroupAttributesRequest : AbstractGluonMessage { }
}
