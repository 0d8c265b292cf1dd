using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request for deleting all of the specified players attributes in a liveops group.
	/// </summary>
	public class DeleteAllGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> to delete all of the
		/// attributes for the authenticated player.
		/// This attribute can only be deleted by admin.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="playerIds">List of player ids. Attributes are set based on this list.</param>
		public DeleteAllGroupMemberAttributesRequest(
				string groupName,
				string groupType,
				List<string> playerIds) {
			// The list is stored by reference, not copied, so changes the caller makes to it
			// before sending show up in the request.
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			// Set explicitly so both overloads assign every field; a null passthrough prints as
			// nothing in ToString.
			this.passthrough = null;
		}

		
		/// <summary>
		/// Construct a new <code>Request</code> to delete all of the
		/// attributes for the authenticated player.
		/// This attribute can only be deleted by admin.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="playerIds">List of player ids. Attributes are set based on this list.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteAllGroupMemberAttributesRequest(
				string groupName,
				string groupType,
				List<string> playerIds,
				string passthrough) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public DeleteAllGroupMemberAttributesRequest() {}
		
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
		
		/// <summary>
		/// List of player IDs.
		/// </summary>
		/// <value>The player IDs.</value>
		public List<string> playerIds { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// A null list prints as an empty playerIds value rather than throwing.
			if (this.playerIds != null) {
				foreach(string playerId in this.playerIds) {
					// Each ID is followed by one space, so ["a", "b"] becomes "a b " with a
					// trailing space.
					output += playerId + " ";
				}
			}
			string result = "DeleteAllGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  playerIds: " + output + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
