using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Request for getting players and their attributes in a group with pagination support.
	/// <br/> This request only gets players that were logged in during the liveops session.
	/// If you wish to return players who were not logged in, use
	/// <code>GetGroupMemberAttributesForAllMembersRequest</code> request message.
	/// </summary>
	public class GetPaginatedGroupMemberAttributesRequest : AbstractGluonMessage {
		/// <summary>
		/// Construct a new <code>Request</code> to get players and a list of attributes for each player
		/// Attributes must have be set to public.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names</param>
		/// <param name="pageNumber">Page number starts at 1.</param>
		/// <param name="pageSize">Page size indicates the number of results per page</param>
		public GetPaginatedGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> attributeNames,
				int pageNumber,
				int pageSize) {
			this.groupName = groupName;
			this.groupType = groupType;
			// Kept by reference; an empty or null list is sent as is, with no check here.
			this.attributeNames = attributeNames;
			// pageNumber is documented to start at 1; other requests here use a field named
			// pageIndex, so check the base before reusing paging code.
			this.pageNumber = pageNumber;
			this.pageSize = pageSize;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Construct a new <code>Request</code> to get players and a list of attributes for each player
		/// Attributes must have be set to public.
		/// </summary>
		/// <param name="groupName">Name of the group</param>
		/// <param name="groupType">Type of the group.</param>
		/// <param name="attributeNames">List of attribute names</param>
		/// <param name="pageNumber">Page number starts at 1.</param>
		/// <param name="pageSize">Page size indicates the number of results per page</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public GetPaginatedGroupMemberAttributesRequest(string groupName,
				string groupType,
				List<string> attributeNames,
				int pageNumber,
				int pageSize,
				string passthrough) {
			this.groupName = groupName;
			this.groupType = groupType;
			this.attributeNames = attributeNames;
			this.pageNumber = pageNumber;
			this.pageSize = pageSize;
			this.passthrough = passthrough;
		}
		
		/// <summary>
		/// Create request object. Add all the required parameters
		/// using 'set' methods.
		/// </summary>
		public GetPaginatedGroupMemberAttributesRequest() {}
		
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
		/// List of attribute names
		/// </summary>
		/// <value>List of attribute names</value>
		public List<string> attributeNames { get; set; }

		/// <summary>
		/// Page number
		/// </summary>
		/// <value>Page number. The default is 1</value>
		public int pageNumber { get; set; }
		
		/// <summary>
		/// Page size indicates the number of results per page.
		/// </summary>
		/// <value>Page size. The default is 100</value>
		public int pageSize { get; set; }

		/// <summary>
		/// Nothing here applies the defaults named in the property docs; after the parameterless
		/// constructor, pageNumber and pageSize are 0 until set.
		/// </summary>
		public override string ToString() {
			string output = string.Empty;
			if (this.attributeNames != null) {
				foreach(string attributeName in this.attributeNames) {
					// Names are space-separated with a trailing space: ["rank"] prints "rank ".
					output += attributeName + " ";
				}
			}
			string result = "GetPaginatedGroupMemberAttributesRequest: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  attributeNames: " + output + "\n" +
				"  pageNumber: " + this.pageNumber + "\n" +
				"  pageSize: " + this.pageSize + "\n" +
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
