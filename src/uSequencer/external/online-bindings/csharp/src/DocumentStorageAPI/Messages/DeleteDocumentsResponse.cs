namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to <code>IDocumentStorageClient.DeleteDocuments</code>
	/// </summary>
	public class DeleteDocumentsResponse : AbstractGluonResponseMessage {
		public DeleteDocumentsResponse() {}

		public override string ToString() {
			// Carries no fields beyond the status printed here.
			string result = "DeleteDocumentsResponse: \n" +
				"  " + StatusToString();
			return result;
		}
	}
}
