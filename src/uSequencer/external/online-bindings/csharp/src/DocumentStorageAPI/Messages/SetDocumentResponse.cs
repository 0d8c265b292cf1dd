namespace zenmetor.Gluon {

    public class SetDocumentResponse : AbstractGluonResponseMessage {

        public SetDocumentResponse() { }

        public string documentId { get; set; }
    }
}
