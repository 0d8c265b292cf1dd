namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to <code>IDocumentStorageClient.GetDocumentById</code>
	/// </summary>
	public class GetDocumentByIdResponse : AbstractGluonResponseMessage {
		public GetDocumentByIdResponse() {}

		/// <summary>
		/// Document.
		/// </summary>
		/// <value>The document.</value>
		public Document document { get; set; }


		public override string ToString() {
			// document prints through its own ToString; a null document prints as empty.
			string result = "GetDocumentByIdResponse: \n" +
				"  document: " + this.document + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
