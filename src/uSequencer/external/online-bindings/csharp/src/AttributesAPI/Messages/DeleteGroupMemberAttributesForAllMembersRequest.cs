using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request for deleting players' attributes per attribute name in a liveops group.
	/// In a group hierarchy, if a child group contains the same attribute name,       
    /// the child group's attribute will be deleted as well.
	/// </summary>
	public class DeleteGroupMemberAttributesForAllMembersRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> to delete players'
		/// attributes in a group.
		/// This attribute can only be deleted by admin.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names to be deleted</param>
		public DeleteGroupMemberAttributesForAllMembersRequest(
				string groupName,
				string groupType,
				List<string> attributeNames) {
			this.groupName = groupName;
			this.groupType = groupType;
			// Held by reference; edits the caller makes to the list later change what is sent.
			this.attributeNames = attributeNames;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		
		/// <summary>
		/// Construct a new <code>Request</code> to delete players'
		/// attributes in a group.
		/// This attribute can only be deleted by admin.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names to be deleted</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteGroupMemberAttributesForAllMembersRequest(
				string groupName,
				string groupType,
				List<string> attributeNames,
				string passthrough) {
			// No player list is taken; the attribute names apply to every member of the group.
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public DeleteGroupMemberAttributesForAllMembersRequest() {}
		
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
		/// The list of attribute names to be deleted
		/// </summary>
		/// <value>The attribute names.</value>
		public List<string> attributeNames { get; set; }

		public override string ToString() {
			string output = string.Empty;
			// Skipping a null list keeps ToString from throwing after the parameterless
			// constructor when attributeNames was never set.
			if (this.attributeNames != null) {
				foreach(string attributeName in this.attributeNames) {
					// Names are space-separated with a trailing space: ["hp", "xp"] prints "hp xp
					// ".
					output += attributeName + " ";
				}
			}
			string result = "DeleteGroupMemberAttributesForAllMembersRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributeNames: " + output + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
