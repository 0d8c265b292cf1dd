namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetDocumentRequest : AbstractGluonMessage {

        public SetDocumentRequest(DocumentOwnerType ownerType, string ownerId, List<string> tags, byte[] data, ExistingDocumentMode existingDocumentMode) {
            this.ownerType = ownerType;
            this.ownerId = ownerId;
            this.tags = tags;
            this.data = data;
            this.existingDocumentMode = existingDocumentMode;
            this.passthrough = null;
        }

        public SetDocumentRequest(DocumentOwnerType ownerType, string ownerId, List<string> tags, byte[] data, ExistingDocumentMode existingDocumentMode, string passthrough) {
            this.ownerType = ownerType;
            this.ownerId = ownerId;
            this.tags = tags;
            this.data = data;
            this.existingDocumentMode = existingDocumentMode;
            this.passthrough = passthrough;
        }

        public DocumentOwnerType ownerType { get; set; }
        public string ownerId { get; set; }
        public List<string> tags { get; set; }
        public byte[] data { get; set; }
        public ExistingDocumentMode existingDocumentMode { get; set; }
    }
}
