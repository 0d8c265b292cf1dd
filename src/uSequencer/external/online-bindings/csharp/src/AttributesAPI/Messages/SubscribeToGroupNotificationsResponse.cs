using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// 1/ For existing groups, the player will receive asynchronous attribute change notifications.
	/// For new Groups, the player will not receive notifications until the groups becomes active at which time attribute change notifications begin to get delivered.
	/// 2/ System attribute Subscribe time will be set to current time stamp.
	/// 3/ System attribute UnsubscribeTime is set to empty.
	/// 4/ System attribute SubscribeLastResult is set to 0.
	/// </summary>
	public class SubscribeToGroupNotificationsResponse : AbstractGluonResponseMessage {
		/// <summary>
		///  Initializes a new instance of the <see cref="zenmetor.Gluon.SubscribeToGroupNotificationsResponse"/> class.
		/// </summary>
        public SubscribeToGroupNotificationsResponse() {}

		/// <summary>
		/// List of subscription requests.
		/// </summary>
		/// <value>List of subscription requests.</value>
		public List<GroupDescriptorWithStatus> groupsWithStatus { get; set; }

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>
		/// A System.String that represents the current System.Object.
		/// </returns>
		public override string ToString() {
			string output = string.Empty;
			// A null list gives an empty block; each entry carries its own status and prints on
			// its own line.
			if (this.groupsWithStatus != null) {
				foreach(GroupDescriptorWithStatus groupWithStatus in this.groupsWithStatus) {
					output += groupWithStatus + "\n";
				}
			}
			// Per-group statuses come from the entries; the overall status is printed last by
			// StatusToString.
			string result = "SubscribeToGroupNotificationsResponse: \n" +
				"  groupsWithStatus:\n " + output +
				"\n  " + StatusToString();
			return result;
		}
	}
}
