using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request for getting a list of specified players' all attributes in 
	/// a group with pagination support.
	/// Note that this request does not allow client to specify a set of
	/// attribute names. To specify a set of attribute names, use
	/// <code>GetGroupMemberAttributesForPlayersRequest</code> request message.
	/// </summary>
	public class GetAllGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> to get list of players and all
		/// their attributes on that list.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="playerIds">List of player IDs</param>
		/// <param name="pageIndex">Used for pagination</param>
		/// <param name="memberSize">Size of the members in each page. </param>
		public GetAllGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> playerIds,
				int pageIndex,
				int memberSize) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			// Values are stored unchecked; zero or negative page values reach the request as
			// given.
			this.pageIndex = pageIndex;
			this.memberSize = memberSize;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Same fields as the overload above, plus a passthrough string associated with the
		/// request.
		/// </summary>
		public GetAllGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> playerIds,
				int pageIndex,
				int memberSize,
				string passthrough) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.playerIds = playerIds;
			this.pageIndex = pageIndex;
			this.memberSize = memberSize;
			this.passthrough = passthrough;
		}
		
		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public GetAllGroupMemberAttributesRequest() {}
		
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
		/// List of player Ids
		/// </summary>
		/// <value>List of players Id.</value>
		public List<string> playerIds { get; set; }
		
		/// <summary>
		/// Page index.
		/// </summary>
		/// <value>Page Index</value>
		public int pageIndex { get; set; }
		
		/// <summary>
		/// Responses are split into multiple pages. Member size indicates
		/// number of members per page.
		/// </summary>
		/// <value>Member Size.</value>
		public int memberSize { get; set; }

		/// <summary>
		/// After the parameterless constructor, pageIndex and memberSize are 0 and the strings and
		/// list are null; ToString prints those as 0 and empty.
		/// </summary>
		public override string ToString() {
			string output = string.Empty;
			if (this.playerIds != null) {
				foreach(string playerId in this.playerIds) {
					// IDs are joined with trailing spaces: ["p1", "p2"] gives "p1 p2 ".
					output += playerId + " ";
				}
			}
			
			string result = "GetAllGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  playerIds: " + output + "\n" +
				"  pageIndex: " + this.pageIndex + "\n" +
				"  memberSize: " + this.memberSize + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
