using System;
using System.Collections.Generic;

namespace zenmetor.Gluon {
	/// <summary>
	/// Notification is sent to a player when any of his attributes are changed.
	/// </summary>
	public class GroupAttributesModifiedNotification : AbstractGluonMessage {
		/// <summary>
		/// Gets a list of all group attributes that have been modified.
		/// </summary>
		/// <value>List of all group attributes that have been modified.</value>
		public List<GroupAndModifiedAttributes> listGroupAndModifiedAttributes { get; set; }

		/// <summary>
		/// Returns a System.String that represents the current System.Object.
		/// </summary>
		/// <returns>
		/// A System.String that represents the current System.Object.
		/// </returns>
		public override string ToString() {
			string output = string.Empty;
			// No constructor is declared, so a new instance has a null list until it is set; that
			// case prints an empty list.
			if (this.listGroupAndModifiedAttributes != null) {
				foreach(GroupAndModifiedAttributes groupAndModifiedAttributes in this.listGroupAndModifiedAttributes) {
					output += groupAndModifiedAttributes + "\n";
				}
			}
			// Only the list is printed; no status line is added, as this is not a response type.
			string result = "GroupAttributesModifiedNotification: \n" +
				"  listGroupAndModifiedAttributes:\n" + output;
			return result;
		}
	}
}
