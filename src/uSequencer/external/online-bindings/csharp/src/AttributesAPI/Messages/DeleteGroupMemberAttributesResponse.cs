using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// <code>IAttributesClient.DeleteGroupMemberAttributesResponse</code>
	/// </summary>
	public class DeleteGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		
		public DeleteGroupMemberAttributesResponse() {}
		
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
		/// List of members info.
		/// </summary>
		/// <value>List of members' info.</value>
		public List<PlayerInfo> members  { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// A null list yields an empty members block instead of an exception; null entries
			// print as blank lines.
			if (this.members != null) {
				foreach(PlayerInfo member in this.members) {
					output += member + "\n";
				}
			}
			// Layout matches the other delete responses: header, group fields, members, then the
			// status from StatusToString.
			string result = "DeleteGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  members: \n" + output + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
