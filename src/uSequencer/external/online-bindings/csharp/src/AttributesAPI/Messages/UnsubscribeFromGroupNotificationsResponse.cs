using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Response message for UnsubscribeGroupsStatusRequest.
	/// Sets Unsubscribe_time in attributes for all the successful unsubscribed group operations.
	/// </summary>
	public class UnsubscribeFromGroupNotificationsResponse : AbstractGluonResponseMessage {
		/// <summary>
		///  Initializes a new instance of the <see cref="zenmetor.Gluon.UnsubscribeFromGroupNotificationsResponse"/> class.
		/// </summary>
        public UnsubscribeFromGroupNotificationsResponse() {}

		/// <summary>
		/// List of unsubscribe from state change notifications requests with status.
		/// </summary>
		/// <value>List of unsubscribe from state change notifications requests with status.</value>
		public List<GroupDescriptorWithStatus> groupsWithStatus { get; set; }

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>
		/// A System.String that represents the current System.Object.
		/// </returns>
		public override string ToString() {
			string output = string.Empty;
			// A null list gives an empty block; each entry prints with its own per-group status.
			if (this.groupsWithStatus != null) {
				foreach(GroupDescriptorWithStatus groupWithStatus in this.groupsWithStatus) {
					output += groupWithStatus + "\n";
				}
			}
			// The overall status comes last, after a blank line left by the final entry's newline
			// and the one added here.
			string result = "UnsubscribeFromGroupNotificationsResponse: \n" +
				"  groupsWithStatus:\n" + output +
				"\n  " + StatusToString();
			return result;
		}
	}
}
