namespace zenmetor.Gluon {
    public class DeleteGroupAttributesResponse : AbstractGluonResponseMessage { }
}
