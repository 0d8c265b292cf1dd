using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// A request to unsubscribe from receiving updates about changes to attributes.
	/// </summary>
	public class UnsubscribeFromGroupNotificationsRequest : AbstractGluonMessage {
		/// <summary>
		/// Unsubscribes to change notifications for a list of groups.
		/// In order to receive group attribute change notifications, the player must subscribe for those groups.
		/// The player must exist for the unsubscription to be successful.
		/// If the player does not meet the criteria for a group, the unsubscription will be successful,
		/// however, the player will not receive notifications.
		/// 
		/// The player must be subscribed to a group in order to unsubscribe.
		/// </summary>
		/// <param name="groups">Groups to unsubscribe from.</param>
		public UnsubscribeFromGroupNotificationsRequest(List<GroupDescriptor> groups) {
			// No parameterless constructor is declared, so callers always pass a groups list,
			// which is stored by reference and may be null.
			this.groups = groups;
			// A null passthrough prints as an empty value in ToString.
			this.passthrough = null;
		}

		/// <summary>
		/// Unsubscribes to change notifications for a list of groups.
		/// In order to receive group attribute change notifications, the player must subscribe for those groups.
		/// The player must exist for the unsubscription to be successful.
		/// If the player does not meet the criteria for a group, the unsubscription will be successful,
		/// however, the player will not receive notifications.
		/// 
		/// The player must be subscribed to a group in order to unsubscribe.
		/// </summary>
		/// <param name="groups">Groups to unsubscribe from.</param>
		/// <param name="passthrough">passthrough to associate some data with the request.</param>
		public UnsubscribeFromGroupNotificationsRequest(List<GroupDescriptor> groups, string passthrough) {
			this.groups = groups;
			this.passthrough = passthrough;
		}

		/// <summary>
		/// Gets the groups to unsubscribe from.
		/// </summary>
		/// <value>Groups to unsubscribe from.</value>
		public List<GroupDescriptor> groups { get; set; }

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>
		/// A System.String that represents the current System.Object.
		/// </returns>
		public override string ToString() {
			string output = string.Empty;
			// A null list prints an empty groups value instead of throwing.
			if (this.groups != null) {
				foreach(GroupDescriptor membershipCriteria in this.groups) {
					output += membershipCriteria + "\n";
				}
			}
			// The first group follows the heading on the same line; the rest each start a new
			// line.
			string result = "UnsubscribeFromGroupNotificationsRequest: \n" +
				"  groups: " + output +
				"\n  passthrough: " + this.passthrough;
			return result;
		}
	}
}
