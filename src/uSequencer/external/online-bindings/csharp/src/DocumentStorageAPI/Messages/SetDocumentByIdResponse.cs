namespace zenmetor.Gluon {
    public class SetDocumentByIdResponse : AbstractGluonResponseMessage { }
}
