namespace zenmetor.Gluon {

    public class SetDocumentByIdResponse : AbstractGluonResponseMessage {

        public SetDocumentByIdResponse() { }

        public string documentId { get; set; }
    }
}
