namespace zenmetor.Gluon {
	/// <summary>
	/// Request to delete a document.
	/// Use <code>DeleteDocumentsRequest</code> to delete documents by tags.
	/// Only the owner of the document or admin can delete the document
	/// </summary>
	public class DeleteDocumentByIdRequest : AbstractGluonMessage {
		/// <summary>
		/// Initializes a new instance of the
		/// <code>DeleteDocumentByIdRequest</code> class without a passthrough.
		/// </summary>
		/// <param name="documentId">document ID</param>
		public DeleteDocumentByIdRequest(string documentId) {
			// The ID is stored as given; a null or empty ID is not rejected here.
			this.documentId = documentId;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <code>DeleteDocumentByIdRequest</code> class with a passthrough.
		/// </summary>
		/// <param name="documentId">document ID</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteDocumentByIdRequest(string documentId, string passthrough) {
			this.documentId = documentId;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Document's unique ID.
		/// </summary>
		/// <value>The document identifier.</value>
		public string documentId { get; set; }

		public override string ToString() {
			string result = "DeleteDocumentByIdRequest: \n" +
				"  documentId: " + this.documentId + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}

	}
}
