using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to <code>IDocumentStorageClient.GetDocuments</code>
	/// </summary>
	public class GetDocumentsResponse : AbstractGluonResponseMessage {
		public GetDocumentsResponse() {}

		/// <summary>
		/// Gets or sets the documents which match the query and have not expired.
		/// </summary>
		/// <value>List of documents.</value>
		public List<Document> documents { get; set; }
		
		
		public override string ToString() {
			string docString = string.Empty;
			if (this.documents != null) {
				foreach(Document doc in this.documents) {
					// Each document is preceded by a newline, so the list starts below the
					// heading; a null or empty list leaves the heading alone on its line.
					docString +="\n" + doc;
				}
			}
			string result = "GetDocumentsResponse: \n" +
				"  documents: " + docString + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
