/*
 * Pairs a group summary with a ModificationType value. It derives from the plain message base
 * rather than the response base, so its dump has no status line.
 */
namespace zenmetor.Gluon {

    public class GroupMembershipModifiedNotification : AbstractGluonMessage {

        /// <summary>
        /// If modificationType is never set, it reads as ADDED_TO_GROUP, the zero value, and
        /// ToString prints that member name.
        /// </summary>
        public enum ModificationType {
            ADDED_TO_GROUP,
            REMOVED_FROM_GROUP,
            GROUP_DELETED,
            PROMOTED_TO_OWNER,
            DEMOTED_FROM_OWNER
        }

        public GroupMembershipModifiedNotification() { }

        public GroupSummary group { get; set; }
        public ModificationType modificationType { get; set; }

        public override string ToString() {
            string r = "GroupMembershipModifiedNotification: \n"
                     + "  group: " + "\n" + group + "\n"
                     + "  modificationType: " + modificationType;
            return r;
        }
    }
}
