using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object for the GetAllGroupMemberAttributesRequest request.
	/// </summary>
	public class GetAllGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		/// <summary>
		/// totalMemberSize is a long while totalPages and memberSize are int; keep those types when
		/// mapping the fields.
		/// </summary>
		public GetAllGroupMemberAttributesResponse() {}

		/// <summary>
		/// Group name.
		/// </summary>
		/// <value>Group Name</value>
		public string groupName { get; set; }
		
		/// <summary>
		/// Group type.
		/// </summary>
		/// <value>Group Type</value>
		public string groupType { get; set; }
		
		/// <summary>
		/// Page index.
		/// </summary>
		/// <value>Page Index.</value>
		public int pageIndex { get; set; }
		
		/// <summary>
		/// Member size.
		/// </summary>
		/// <value>Responses are split into multiple pages. Member size indicates
		/// number of members per page.</value>
		public int memberSize { get; set; }
		
		/// <summary>
		/// Total number of result pages for this query.
		/// </summary>
		/// <value>Total pages.</value>
		public int totalPages { get; set; }

		/// <summary>
		/// Total number of members in this group.
		/// </summary>
		/// <value>Total number of members.</value>
		public long totalMemberSize { get; set; }
		
		/// <summary>
		/// List of all attributes.
		/// </summary>
		/// <value>List of all attributes.</value>
		public List<PlayerAndAttributes> membersWithAllAttributes  { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// A null list leaves the membersWithAllAttributes block empty; each entry prints on
			// its own line.
			if (this.membersWithAllAttributes != null) {
				foreach(PlayerAndAttributes playerAndAttributes in this.membersWithAllAttributes) {
					output += playerAndAttributes + "\n";
				}
			}
			
			// The extra newline after the entries leaves a blank line before the status.
			string result = "GetAllGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  memberSize: " + this.memberSize + "\n" +
				"  totalPages: " + this.totalPages + "\n" +
				"  totalMemberSize: " + this.totalMemberSize + "\n" +
				"  membersWithAllAttributes: \n" + output + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
