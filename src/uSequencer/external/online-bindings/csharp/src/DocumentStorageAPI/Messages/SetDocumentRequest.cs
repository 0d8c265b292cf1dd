namespace zenmetor.Gluon {
    public class SetDocumentRequest : AbstractGluonMessage { }
}
