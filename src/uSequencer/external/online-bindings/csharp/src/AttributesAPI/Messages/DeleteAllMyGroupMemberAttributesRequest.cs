using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// A request to delete all player's attributes in a liveops group.
	/// If the player does not exist in a group, this attribute will not be deleted.
	/// If any of the attributes fail to be deleted, none of the attributes will be deleted.
    /// A partial set of the union of parent group and child member attributes are deleted.                        
    /// In a group hierarchy, if a child group contains the same attribute name,       
    /// the child group's attribute will be deleted as well. 
	/// </summary>
	public class DeleteAllMyGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> of deleting all the
		/// attributes for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		public DeleteAllMyGroupMemberAttributesRequest(
				string groupName,
				string groupType) {
			this.groupName = groupName;
			this.groupType = groupType;
			// Cleared explicitly so this overload assigns the same fields as the passthrough
			// overload.
			this.passthrough = null;
		}

		
		/// <summary>
		/// Construct a new <code>Request</code> of deleting all the
		/// attributes for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteAllMyGroupMemberAttributesRequest(
				string groupName,
				string groupType,
				string passthrough) {
			// No player ID is taken here; the request targets the authenticated player, unlike the
			// request that lists player IDs.
			this.groupName = groupName;
			this.groupType = groupType;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public DeleteAllMyGroupMemberAttributesRequest() {}
		
		/// <summary>
		/// Sets group name.
		/// </summary>
		/// <value>Group Name</value>
		public string groupName { get; set; }


		/// <summary>
		/// Sets group type.
		/// </summary>
		/// <value>Group Type</value>
		public string groupType { get; set; }

		public override string ToString() {
			
			// Null fields print as empty values, since string concatenation treats null as an
			// empty string.
			string result = "DeleteAllMyGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
