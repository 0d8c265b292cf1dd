using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request to get a document. This query will return all documents that
	/// match the specified query criteria. If the document is not public, only the
	/// owner and admin are allowed to view the document.
	/// </summary>
	public class GetDocumentsRequest : AbstractGluonMessage {
		/// <summary>
		/// Create a new instance of a request for querying documents
		/// </summary>
		/// <param name="ownerType">owner's  type.</param>
		/// <param name="ownerId">List of owners.</param>
		/// <param name="tags">list of tags for querying the documents.</param>
		public GetDocumentsRequest(DocumentOwnerType ownerType, string ownerId, List<string> tags) {
			// ownerType is an enum and prints as its name in ToString, or as a number if the value
			// is not a defined member.
			this.ownerType = ownerType;
			this.ownerId = ownerId;
			// Kept by reference; tag operators such as + and - stay in the strings as written.
			this.tags = tags;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}


		/// <summary>
		/// Create a new instance of a request for querying documents
		/// </summary>
		/// <param name="ownerType">owner's  type.</param>
		/// <param name="ownerId">List of owners.</param>
		/// <param name="tags">list of tags for querying the documents.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public GetDocumentsRequest(DocumentOwnerType ownerType, string ownerId, List<string> tags, string passthrough) {
			this.ownerType = ownerType;
			this.ownerId = ownerId;
			this.tags = tags;
			this.passthrough = passthrough;
		}
		/// <summary>
		/// Owner type.
		/// </summary>
		/// <value>The owner type.</value>
		public DocumentOwnerType ownerType { get; set; }
		
		/// <summary>
		/// ID of the owner.
		/// </summary>
		/// <value>The owner identifier.</value>
		public string ownerId { get; set; }
		
		/// <summary>
		/// List of tags. 
		/// This is used to limit the result to include
		/// only documents that have the specified tags. <br/>
		/// This parameter is case insensitive.
		/// To perform a logical 'and' on tags, add '+' sign before the
		/// list of tags. To perform a logical 'or' on tags, add '-' sign before the
		/// list of tags. To perform a logical 'or' on subset of tags, add a "+" sign in front of tags separated by comma then "-" in front
		/// of remaining tags. For example: "+tag1,tag2 -tag3" performs logical 'or' on (tag1 and tag2) and tag3.
		/// swap + and - for the example to perform 'and' on (tag1 or tag2) and tag3. If tags * are provided,
		/// return the documents with any tags.
		/// </summary>
		/// <value>The tags.</value>
		public List<string> tags { get; set; }

		public override string ToString() {
			string tagString = string.Empty;
			if (this.tags != null) {
				foreach(string tag in this.tags) {
					// Tags are separated by two spaces with a trailing pair: ["+a", "-b"] prints
					// "+a  -b  ".
					tagString += tag + "  ";
				}
			}
			string result = "GetDocumentsRequest: \n" +
				"  ownerType: " + this.ownerType + "\n" +
				"  ownerId: " + this.ownerId + "\n" +
				"  tags: " + tagString + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
