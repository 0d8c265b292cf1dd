using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// ${link IAttributesClient.GetGroupMemberAttributesForPlayers}
	/// </summary>
	public class GetGroupMemberAttributesForPlayersResponse : AbstractGluonResponseMessage {
		public GetGroupMemberAttributesForPlayersResponse() {}
		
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
		/// List of players and attributes.
		/// </summary>
		/// <value>List of players and attributes.</value>
		public List<PlayerAndAttributes> playersAndAttributes { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// A null list leaves the playersAndAttributes block empty.
			if (this.playersAndAttributes != null) {
				foreach(PlayerAndAttributes playerAndAttributes in this.playersAndAttributes) {
					output += playerAndAttributes + "\n";
				}
			}
			// No newline follows the entries because each already ends in one, so the status comes
			// next without a blank line.
			string result = "GetGroupMemberAttributesForPlayersResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  playersAndAttributes: \n" + output +
				"  " + StatusToString();
			return result;
		}
	}
}
