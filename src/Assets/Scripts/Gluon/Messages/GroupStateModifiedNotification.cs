/*
 * Carries a group summary, the kind of change as ModificationType, and the old and current values
 * as strings. Like the membership notification, it has no status line.
 */
namespace zenmetor.Gluon {

    public class GroupStateModifiedNotification : AbstractGluonMessage {

        /// <summary>
        /// An unset modificationType reads as NAME_CHANGED, the first member. ToString prints
        /// member names, so renaming a member changes the text.
        /// </summary>
        public enum ModificationType {
            NAME_CHANGED,
            ATTRIBUTE_CHANGED,
            STATE_CHANGED,
            MEMBER_LIST_CHANGED
        }

        public GroupStateModifiedNotification() { }

        public string currentValue { get; set; }
        public string oldValue { get; set; }
        public GroupSummary group { get; set; }
        public ModificationType modificationType { get; set; }

        public override string ToString() {
            string r = "GroupStateModifiedNotification: \n"
                     + "  currentValue: " + currentValue + "\n"
                     + "  oldValue: " + oldValue + "\n"
                     + "  group: " + "\n" + group + "\n"
                     + "  modificationType: " + modificationType;
            return r;
        }
    }
}
