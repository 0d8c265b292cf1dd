using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// A request to get a set of all attributes for the player in a group
	/// with pagination support.
	/// Note that this request does not allow client to specify a set of
	/// attribute names. To specify a set of attribute names, use
	/// <code>GetGroupMemberAttributesForAllMembersListRequest</code>
	/// request message.
	/// <br/>
	/// The player can request to fetch a set of all his attributes in a group.
	/// The group requestor must be an existing player in the group.
	/// <br/>
	/// If for some reason one or more players can no longer be found
	/// (for example, because they were deleted while actions were in
	/// flight), the response contains only the attributes of the
	/// players who were found. No indication of the missing players
	/// is given.
	/// <br/>
	/// Only the player himself and admin who can fetch his attributes.
	/// Use <code>GetGroupMemberAttributesForPlayersRequest</code> or
	/// <code>GetGroupMemberAttributesForAllMembersRequest</code>
	/// to get a set of attributes that he made available to other players.
	/// <br/>
	/// Page size by default is 20
	/// Attribute size by default is 20
	/// </summary>
	public class GetAllMyGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> of a set of all attributes
		/// for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="pageIndex">Index number of the results page to be returned if there is more than 1 result page.</param>
		/// <param name="attributeSize">The attributes are split into multiple pages. Attribute size indicates how many attributes to be returned in a single page.</param>
		public GetAllMyGroupMemberAttributesRequest(string groupName,
				string groupType,
				int pageIndex,
				int attributeSize) {
			// There is no player field; the target is the authenticated player.
			this.groupName = groupName;
			this.groupType = groupType;
			this.pageIndex = pageIndex;
			// attributeSize pages this player's attributes, not group members; it is the per-page
			// attribute count.
			this.attributeSize = attributeSize;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		
		/// <summary>
		/// Construct a new <code>Request</code> of a set of all attributes
		/// for the authenticated player.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="pageIndex">Index number of the results page to be returned if there is more than 1 result page.</param>
		/// <param name="attributeSize">The attributes are split into multiple pages. Attribute size indicates how many attributes to be returned in a single page.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public GetAllMyGroupMemberAttributesRequest(
				string groupName,
				string groupType,
				int pageIndex,
				int attributeSize,
				string passthrough) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.pageIndex = pageIndex;
			// Stored as given; nothing here enforces a positive size or a valid page index.
			this.attributeSize = attributeSize;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public GetAllMyGroupMemberAttributesRequest() {}
		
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
		/// Sets Page Index.
		/// </summary>
		/// <value>Page Index</value>
		public int pageIndex { get; set; }
		
		/// <summary>
		/// Sets Attribute Size.
		/// </summary>
		/// <value>Attribute Size</value>
		public int attributeSize { get; set; }

		/// <summary>
		/// Nothing in this class applies defaults; an unset pageIndex or attributeSize is 0 when
		/// sent and printed.
		/// </summary>
		public override string ToString() {
			// There are no list fields, so no null check is needed; null strings print as empty.
			string result = "GetAllMyGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  attributeSize: " + this.attributeSize + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
