namespace zenmetor.Gluon {
    public class SetDocumentResponse : AbstractGluonResponseMessage { }
}
