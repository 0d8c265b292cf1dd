namespace zenmetor.Gluon {
	/// <summary>
	/// Request to return a specific document given a unique document ID.
	/// If the document is not in public, only the owner and admin are
	/// allowed to query the document.
	/// </summary>
	public class GetDocumentByIdRequest : AbstractGluonMessage {
		/// <summary>
		/// Create a new instance of a request for getting a document.
		/// </summary>
		/// <param name="documentId">document ID.</param>
		public GetDocumentByIdRequest(string documentId) {
			// The ID is stored unchecked; a null ID prints as empty in ToString.
			this.documentId = documentId;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Create a new instance of a request for getting a document.
		/// </summary>
		/// <param name="documentId">document ID.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public GetDocumentByIdRequest(string documentId, string passthrough) {
			this.documentId = documentId;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Document's unique ID.
		/// </summary>
		/// <value>The document identifier.</value>
		public string documentId { get; set; }

		public override string ToString() {
			string result = "GetDocumentByIdRequest: \n" +
				"  documentId: " + this.documentId + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
