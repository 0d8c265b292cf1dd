using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// ${link IAttributesClient.GetGroupMemberAttributesForPlayers}
	/// </summary>
	public class GetPaginatedGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		/// <summary>
		/// totalSize counts all matching results while playersAndAttributes holds only the current
		/// page, so the two differ when there is more than one page.
		/// </summary>
		public GetPaginatedGroupMemberAttributesResponse() {}
		
		/// <summary>
		/// Gets group name.
		/// </summary>
		/// <value>Group Name</value>
		public string groupName { get; set; }
		
		/// <summary>
		/// Gets group type.
		/// </summary>
		/// <value>Group Type</value>
		public string groupType { get; set; }

		/// <summary>
		/// Total size.
		/// </summary>
		/// <value>Size of the return attributes (not the number of attributes that's returned because of pagination)</value>
		public int totalSize { get; set; }
		
		/// <summary>
		/// Total pages.
		/// </summary>
		/// <value>The number of result pages</value>
		public int totalPages { get; set; }
		
		/// <summary>
		/// List of players and attributes.
		/// </summary>
		/// <value>List of players and attributes.</value>
		public List<PlayerAndAttributes> playersAndAttributes { get; set; }

		public override string ToString() {
			string output = string.Empty;
			if (this.playersAndAttributes != null) {
				foreach(PlayerAndAttributes playerAndAttributes in this.playersAndAttributes) {
					output += playerAndAttributes + "\n";
				}
			}
			// Entries print before the totals with no newline between, since each entry already
			// ends in one.
			string result = "GetPaginatedGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  playersAndAttributes: \n" + output +
				"  totalSize: " + this.totalSize + "\n" +
				"  totalPages: " + this.totalPages + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
