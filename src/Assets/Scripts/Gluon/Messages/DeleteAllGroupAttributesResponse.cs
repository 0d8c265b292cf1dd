namespace zenmetor.Gluon {
    public class DeleteAllGroupAttributesResponse : AbstractGluonResponseMessage { }
}
