namespace zenmetor.Gluon {
    public class GetAllGroupAttributesResponse : AbstractGluonResponseMessage { }
}
