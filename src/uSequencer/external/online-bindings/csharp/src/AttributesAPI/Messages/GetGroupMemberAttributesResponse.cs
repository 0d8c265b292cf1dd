using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// <code>IAttributesClient.GetGroupMemberAttributesForAllMembers</code>
	/// </summary>
	public class GetGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		public GetGroupMemberAttributesResponse() {}
		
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
		public List<PlayerAndAttributes> attributes { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// attributes is a list with one PlayerAndAttributes entry each; a null list prints an
			// empty block.
			if (this.attributes != null) {
				foreach(PlayerAndAttributes playerAndAttributes in this.attributes) {
					output += playerAndAttributes + "\n";
				}
			}
			
			// The extra newline after the entries leaves a blank line before the status.
			string result = "GetGroupMemberAttributesResponse: \n" +
				"  groupName: " + groupName + "\n" +
				"  groupType: " + groupType + "\n" +
				"  attributes: \n" + output + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
