using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response object of an asynchronous call to
	/// ${link IAttributesClient.GetGroupMemberAttributesForAllMembers}
	/// </summary>
	public class GetAllMyGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		/// <summary>
		/// attributes is a single PlayerAndAttributes for this player, not a list;
		/// totalAttributeSize is a long while the page fields are int.
		/// </summary>
		public GetAllMyGroupMemberAttributesResponse() {}
		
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
		/// Page index.
		/// </summary>
		/// <value>Page Index.</value>
		public int pageIndex { get; set; }
		
		/// <summary>
		/// Attribute size.
		/// </summary>
		/// <value>Attribute Size.</value>
		public int attributeSize { get; set; }
		
		/// <summary>
		/// Total number of result pages for this query.
		/// </summary>
		/// <value>Total pages.</value>
		public int totalPages { get; set; }

		/// <summary>
		/// Total number of attributes in this group for this player.
		/// </summary>
		/// <value>Total number of attributes in this group for this player.</value>
		public long totalAttributeSize { get; set; }
		
		/// <summary>
		/// List of all attributes.
		/// </summary>
		/// <value>Map of attribute name to attribute.</value>
		public PlayerAndAttributes attributes { get; set; }

		public override string ToString() {
			// A null attributes object leaves an empty line under its heading; the extra newline
			// after it puts a blank line before the status.
			string result = "GetAllMyGroupMemberAttributesResponse: \n" +
				"  groupName: " + groupName + "\n" +
				"  groupType: " + groupType + "\n" +
				"  pageIndex: " + pageIndex + "\n" +
				"  attributeSize: " + attributeSize + "\n" +
				"  totalPages: " + totalPages + "\n" +
				"  totalAttributeSize: " + totalAttributeSize + "\n" +
				"  attributes: \n" + this.attributes + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
