namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to <code>IDocumentStorageClient.DeleteDocumentById</code>
	/// </summary>
	public class DeleteDocumentByIdResponse : AbstractGluonResponseMessage {
		public DeleteDocumentByIdResponse() {}

		public override string ToString() {
			// There are no payload fields; the status is the only result.
			string result = "DeleteDocumentByIdResponse: \n" +
				"  " + StatusToString();
			return result;
		}
	}
}
