/*
 * Describes a group to create: its name and type, a list of attributes, an open flag, an
 * OwnerAbandonBehaviour choice and the inherited passthrough. The two constructors differ only in
 * passthrough, which the shorter one sets to null. ToString prints one field per line, with
 * isGroupOpen shown as True or False.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class CreateGroupRequest : AbstractGluonMessage {

        /// <summary>
        /// ToString prints the member name, for example PROMOTE_ELDEST, so renaming a member
        /// changes the text. An unset property would read as DELETE_GROUP, the zero value, but both
        /// constructors assign it.
        /// </summary>
        public enum OwnerAbandonBehaviour {
            DELETE_GROUP,
            PROMOTE_ELDEST,
            FORBID
        }

        public CreateGroupRequest(string groupName, string groupType, List<GroupAttribute> attributes,
                                  bool isGroupOpen, OwnerAbandonBehaviour ownerAbandonBehaviour) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.isGroupOpen = isGroupOpen;
            this.ownerAbandonBehaviour = ownerAbandonBehaviour;
            this.passthrough = null;
        }

        public CreateGroupRequest(string groupName, string groupType, List<GroupAttribute> attributes,
                                  bool isGroupOpen, OwnerAbandonBehaviour ownerAbandonBehaviour, string passthrough) {
            this.groupName = groupName;
            this.groupType = groupType;
            this.attributes = attributes;
            this.isGroupOpen = isGroupOpen;
            this.ownerAbandonBehaviour = ownerAbandonBehaviour;
            this.passthrough = passthrough;
        }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public List<GroupAttribute> attributes { get; set; }

        public OwnerAbandonBehaviour ownerAbandonBehaviour { get; set; }

        public bool isGroupOpen { get; set; }

        public override string ToString() {

            string _attributes = string.Empty;
            // Each attribute is followed by a newline and the format adds one more. Two attributes
            // therefore give two lines, then a blank line before isGroupOpen. A null list gives
            // only that blank line.
            if (attributes != null) {
                foreach (GroupAttribute a in attributes) {
                    _attributes += a + "\n";
                }
            }

            string r = "CreateGroupRequest: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  attributes: \n" + _attributes + "\n"
                     + "  isGroupOpen: " + isGroupOpen + "\n"
                     + "  ownerAbandonBehaviour: " + ownerAbandonBehaviour + "\n"
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
