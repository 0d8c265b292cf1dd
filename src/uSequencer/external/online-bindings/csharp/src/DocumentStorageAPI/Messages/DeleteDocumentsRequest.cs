using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request to delete documents per matching criteria.
	/// </summary>
	public class DeleteDocumentsRequest : AbstractGluonMessage {
		/// <summary>
		/// Create a new instance of a request for deleting documents
		/// </summary>
		/// <param name="tags">list of tags.</param>
		public DeleteDocumentsRequest(List<string> tags) {
			// The tag list is kept by reference; any + or - prefixes stay inside the strings as
			// the caller wrote them.
			this.tags = tags;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Create a new instance of a request for deleting documents
		/// </summary>
		/// <param name="tags">list of tags.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteDocumentsRequest(List<string> tags, string passthrough) {
			this.tags = tags;
			this.passthrough = passthrough;
		}
		/// <summary>
		/// List of tags. This is used to limit the result to include
		/// only documents that have the specified tags. Use comma to separate a list of tags in a string.
		/// This parameter is case insensitive.
		/// To perform a logical 'and' on tags, add '+' sign before the
		/// list of tags. To perform a logical 'or' on tags, add '-' sign before the
		/// list of tags. To perform a logical 'or' on subset of tags.
		/// Example: -+tag1,tag2" performs logical 'or' on (tag1 and tag2).
		/// </summary>
		/// <value>The tags.</value>
		public List<string> tags { get; set; }

		public override string ToString() {
			string tagString = string.Empty;
			if (this.tags != null) {
				foreach(string tag in this.tags) {
					// Tags are separated by two spaces, e.g. ["+a", "b"] prints "+a  b  ".
					tagString += tag + "  ";
				}
			}
			string result = "DeleteDocumentsRequest: \n" +
				"  tags: " + tagString + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
