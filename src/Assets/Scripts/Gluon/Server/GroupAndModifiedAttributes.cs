/*
 * Plain data holders for group callbacks. GroupAndModifiedAttributes bundles a GroupDescriptor
 * with its member counts and a list of name/value ModifiedGroupAttribute pairs.
 * GroupDescriptorWithStatus extends GroupDescriptor with a subscription status, and
 * PlayerAttribute carries a single name/value pair. Each class has a parameterless constructor
 * alongside the full one. Each ToString builds an indented multi-line dump in which nested objects
 * print at a deeper indent under their parent's label.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    using UnityEngine;


    /// <summary>
    /// For use with both creation and callbacks.
    /// Wraps a GroupDescriptor and returned it as callback data.
    /// </summary>
    public class GroupAndModifiedAttributes {
        public GroupAndModifiedAttributes(GroupDescriptor group, int currentMemberCount, int maxMemberLimit, List<ModifiedGroupAttribute> modifiedAttributes) {
            this.group = group;
            this.currentMemberCount = currentMemberCount;
            this.maxMemberLimit = maxMemberLimit;
            this.modifiedAttributes = modifiedAttributes;
        }
        /// <summary>
        /// The empty constructor leaves group and modifiedAttributes null and both counts zero;
        /// ToString handles a null list and prints a null group as an empty line.
        /// </summary>
        public GroupAndModifiedAttributes() {}

        public GroupDescriptor group {
            get; set;
        }
        public int currentMemberCount {
            get; set;
        }
        public int maxMemberLimit {
            get; set;
        }
        public List<ModifiedGroupAttribute> modifiedAttributes {
            get; set;
        }

        public override string ToString() {
            // Each attribute's own ToString ends without a newline, so one is appended per entry.
            // A null or empty list leaves this empty, and the dump then ends right after the
            // modifiedAttributes label.
            string modifiedAttribStr = string.Empty;
            if (modifiedAttributes != null) {
                foreach (ModifiedGroupAttribute modifiedAttrib in modifiedAttributes) {
                    modifiedAttribStr += modifiedAttrib + "\n";
                }
            }
            string toReturn =
                "    group:\n" + group + "\n" +
                "    currentMemberCount: " + currentMemberCount + "\n" +
                "    maxMemberLimit: " + maxMemberLimit + "\n" +
                "    modifiedAttributes:\n" + modifiedAttribStr; // already has newline
            return toReturn;
        }
    }

    public class ModifiedGroupAttribute {
        public ModifiedGroupAttribute(string name, object value) {
            this.name = name;
            this.value = value;
        }
        public ModifiedGroupAttribute() {}

        public string name {
            get; set;
        }
        public object value {
            get; set;
        }

        public override string ToString() {
            // The six-space indent places these lines under the four-space modifiedAttributes
            // label of the enclosing dump.
            string toReturn = "      name: " + name + "\n      value: " + value;
            return toReturn;
        }
    }

    /// <summary>
    /// Adds the "subscriptionStatus" field to the distributed GroupDescriptor class.
    /// </summary>
    public class GroupDescriptorWithStatus : GroupDescriptor {

        // Careful of namespacing issues, keep it limited to this class:
        public enum GroupSubscriptionStatus {
            SUBSCRIBED, NOT_SUBSCRIBED, UNSUBSCRIBED, CANNOT_UNSUBSCRIBE
        }

        /// <summary>
        /// The base constructor runs first, then the status is set; the parameterless form leaves
        /// it at SUBSCRIBED, the enum's zero value.
        /// </summary>
        public GroupDescriptorWithStatus(GroupSubscriptionStatus subscriptionStatus)
                : base() {
            this.subscriptionStatus = subscriptionStatus;
        }

        public GroupDescriptorWithStatus() : base() {}

        public GroupSubscriptionStatus subscriptionStatus {
            get; set;
        }

        public override string ToString() {
            // The status prints as its enum name, for example CANNOT_UNSUBSCRIBE.
            string toReturn = base.ToString() + "\n" +
                "    subscriptionStatus: " + subscriptionStatus;
            return toReturn;
        }
    }

    /// <summary>
    /// Currently used for joining a player request, so the leader can confirm
    /// that they want to set those attributes.
    /// </summary>
    public class PlayerAttribute {
        public PlayerAttribute(string name, object value) {
            this.name = name;
            this.value = value;
        }
        public PlayerAttribute() {}

        public string name {
            get; set;
        }
        public object value {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "    name: " + name + "\n" +
                "    value: " + value;
            return toReturn;
        }
    }
}
