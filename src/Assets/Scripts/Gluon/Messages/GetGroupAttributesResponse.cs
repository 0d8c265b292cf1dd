namespace zenmetor.Gluon {
    public class GetGroupAttributesResponse : AbstractGluonResponseMessage { }
}
