/*
 * Holds the name and type of a deleted group, filled through setters after construction.
 */
namespace zenmetor.Gluon {

    public class DeleteGroupResponse : AbstractGluonResponseMessage {
        public DeleteGroupResponse() { }

        public string groupName { get; set; }

        public string groupType { get; set; }

        /// <summary>
        /// Unlike the other responses here, this dump includes the inherited passthrough before the
        /// status line.
        /// </summary>
        public override string ToString() {
            string r = "DeleteGroupResponse: \n"
                     + "  groupName: " + groupName + "\n"
                     + "  groupType: " + groupType + "\n"
                     + "  passthrough: " + passthrough + "\n"
                     + "  " + StatusToString();

            return r;
        }
    }
}
