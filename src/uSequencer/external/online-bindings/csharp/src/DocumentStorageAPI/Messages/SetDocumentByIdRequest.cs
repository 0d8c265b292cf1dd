namespace zenmetor.Gluon {
    public class SetDocumentByIdRequest : AbstractGluonMessage { }
}
