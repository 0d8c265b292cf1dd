using System;

namespace zenmetor.Gluon {
	/// <summary>
	/// The result of the <code>DeleteAllMyGroupMemberAttributesRequest</code>
	/// indicating success of failure.
	/// </summary>
	public class DeleteAllMyGroupMemberAttributesResponse : AbstractGluonResponseMessage {
		/// <summary>
		/// Fields are filled through the setters and start null until then.
		/// </summary>
		public DeleteAllMyGroupMemberAttributesResponse() {}
		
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
		/// List of players' info.
		/// </summary>
		/// <value>List of players' info.</value>
		public PlayerInfo memberInfo  { get; set; }

		public override string ToString() {
			
			// memberInfo is a single PlayerInfo, not a list; a null value leaves an empty line
			// under the memberInfo heading.
			string result = "DeleteAllMyGroupMemberAttributesResponse: \n" +
				"  groupName: " + this.groupName + "\n" +
				"  groupType: " + this.groupType + "\n" +
				"  memberInfo: \n" + this.memberInfo + "\n" +
				"  " + StatusToString();
			return result;
		}
	}
}
