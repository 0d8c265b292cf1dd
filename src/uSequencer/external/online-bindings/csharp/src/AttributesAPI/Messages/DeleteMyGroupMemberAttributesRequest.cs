using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// A request to delete player's attributes in a liveops group
	/// per attribute name.
	/// </summary>
	public class DeleteMyGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> for deleting attributes
		/// for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names to be deleted</param>
		public DeleteMyGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> attributeNames) {
			this.groupName = groupName;
			this.groupType = groupType;
			// The list reference is kept, not copied; an empty list is stored as is and prints as
			// an empty attributeNames value.
			this.attributeNames = attributeNames;
			// Null here and in the parameterless constructor, so passthrough is empty in ToString
			// unless the other overload is used.
			this.passthrough = null;
		}

		
		/// <summary>
		/// Construct a new <code>Request</code> for deleting attributes
		/// for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names to be deleted</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public DeleteMyGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> attributeNames,
				string passthrough) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public DeleteMyGroupMemberAttributesRequest() {}
		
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
		/// List of attribute names to be deleted
		/// </summary>
		/// <value>The attribute names.</value>
		public List<string> attributeNames { get; set; }

		public override string ToString() {
			string output = string.Empty;
			if (this.attributeNames != null) {
				foreach(string attributeName in this.attributeNames) {
					// Space-separated with a trailing space, e.g. ["a"] prints "a ".
					output += attributeName + " ";
				}
			}
			// There is no player ID field; the request targets the authenticated player only.
			string result = "DeleteMyGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributeNames: " + output + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
