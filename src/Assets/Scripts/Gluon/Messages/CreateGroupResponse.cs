/*
 * Holds the name and type of a created group, filled through setters after the parameterless
 * constructor. ToString ends with the inherited status line.
 */
namespace zenmetor.Gluon {

    public class CreateGroupResponse : AbstractGluonResponseMessage {
        public CreateGroupResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        public override string ToString() {
            string r = "CreateGroupResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
