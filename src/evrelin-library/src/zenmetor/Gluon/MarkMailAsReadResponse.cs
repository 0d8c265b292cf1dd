/*
 * Reply carrying the id of the mail marked as read, which ToString prints before the inherited
 * status text.
 */
namespace zenmetor.Gluon {
  public class MarkMailAsReadResponse : AbstractGluonResponseMessage {

    public MarkMailAsReadResponse() : base() { }
    public string id { get; set; }

    public override string ToString() {
      return "MarkMailAsReadResponse: \n" +
        "  id: " + id + "\n" +
        "  " + StatusToString();
    }
  }

}
