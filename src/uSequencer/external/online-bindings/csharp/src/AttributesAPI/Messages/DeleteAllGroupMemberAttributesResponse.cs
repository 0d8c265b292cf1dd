using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// <code>IAttributesClient.DeleteAllGroupMemberAttributes</code>
	/// </summary>
	public class DeleteAllGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		
		public DeleteAllGroupMemberAttributesResponse() {}
		
		/// <summary>
		/// Sets group name.
		/// </summary>
		/// <value>Group Name</value>
		public string groupName { get; set; }

		/// <summary>
		/// Gets group type.
		/// </summary>
		/// <value>Group Type</value>
		public string groupType { get; set; }
		
		/// <summary>
		/// List of players' info.
		/// </summary>
		/// <value>List of players' info.</value>
		public List<PlayerInfo> members  { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// A null members list leaves the members block empty; a null entry prints as a blank
			// line.
			if (this.members != null) {
				foreach(PlayerInfo member in this.members) {
					output += member + "\n";
				}
			}
			// Members end with their own newline, so the extra one here leaves a blank line before
			// the status.
			string result = "DeleteAllGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  members: \n" + output + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
