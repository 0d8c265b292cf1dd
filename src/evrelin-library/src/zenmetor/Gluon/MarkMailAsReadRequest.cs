/*
 * Request naming one mail item by id to mark as read, with an optional passthrough left null by
 * the one-argument constructor.
 */
namespace zenmetor.Gluon {
  public class MarkMailAsReadRequest : AbstractGluonMessage {

    public MarkMailAsReadRequest(string id) : base() {
      this.id = id;
      this.passthrough = null;
    }

    public MarkMailAsReadRequest(string id, string passthrough) : base() {
      this.id = id;
      this.passthrough = passthrough;
    }

    public string id { get; set; }

    public override string ToString() {
      return "MarkMailAsReadRequest: \n" +
        "  id: " + id + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
