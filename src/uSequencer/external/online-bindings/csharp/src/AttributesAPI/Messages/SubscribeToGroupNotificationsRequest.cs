using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// A request asynchronously receive updates whenever there is relevant changes to attributes
	/// </summary>
	public class SubscribeToGroupNotificationsRequest : AbstractGluonMessage {
		/// <summary>
		/// Subscribes to change notifications for a list of groups.
		/// In order to receive group attribute change notifications, the player must subscribe for those groups.
		/// The player must exist for the subscription to be successful.
		/// If the player does not meet the criteria for a group, the subscription will be successful,
		/// however, the player will not receive notifications.
		/// 
		/// Subscription should not be restricted to any group membership criteria (i.e. You can subscribe to any group that you are not currently in).
		/// </summary>
		/// <param name="groups">Groups to subscribe to.</param>
		public SubscribeToGroupNotificationsRequest(List<GroupDescriptor> groups) {
			// No parameterless constructor is declared, so every instance is built with a groups
			// argument, which may still be null.
			this.groups = groups;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Subscribes to change notifications for a list of groups.
		/// In order to receive group attribute change notifications, the player must subscribe for those groups.
		/// The player must exist for the subscription to be successful.
		/// If the player does not meet the criteria for a group, the subscription will be successful,
		/// however, the player will not receive notifications.
		/// 
		/// Subscription should not be restricted to any group membership criteria (i.e. You can subscribe to any group that you are not currently in).
		/// </summary>
		/// <param name="groups">Groups to subscribe to.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public SubscribeToGroupNotificationsRequest(List<GroupDescriptor> groups, string passthrough) {
			this.groups = groups;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Groups to subscribe to.
		/// </summary>
		/// <value>Groups to subscribe to.</value>
		public List<GroupDescriptor> groups { get; set; }

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>
		/// A System.String that represents the current System.Object.
		/// </returns>
		public override string ToString() {
			string output = string.Empty;
			// A null groups list prints an empty block instead of throwing.
			if (this.groups != null) {
				foreach(GroupDescriptor membershipCriteria in this.groups) {
					output += membershipCriteria + "\n";
				}
			}
			// Each group prints on its own line via its own ToString, followed by one blank line
			// before passthrough.
			string result = "SubscribeToGroupNotificationsRequest: \n" +
				"  groups: \n" + output + "\n"+
				"  passthrough: " + this.passthrough;
			return result;
		}
	}
}
