namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetDocumentByIdRequest : AbstractGluonMessage {

        public SetDocumentByIdRequest(string documentId, List<string> tags, byte[] data) {
            this.documentId = documentId;
            this.tags = tags;
            this.data = data;
            this.passthrough = null;
        }

        public SetDocumentByIdRequest(string documentId, List<string> tags, byte[] data, string passthrough) {
            this.documentId = documentId;
            this.tags = tags;
            this.data = data;
            this.passthrough = passthrough;
        }

        public string documentId { get; set; }
        public List<string> tags { get; set; }
        public byte[] data { get; set; }
    }
}
