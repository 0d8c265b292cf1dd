namespace zenmetor.Gluon {
    public class GetGroupAttributesRequest : AbstractGluonMessage { }
}
