/*
 * Request naming one mail item by id for deletion, with an optional passthrough. ToString lists
 * both on labelled, indented lines.
 */
namespace zenmetor.Gluon {
  public class DeleteMailRequest : AbstractGluonMessage {

    public DeleteMailRequest(string id) : base() {
      this.id = id;
      this.passthrough = null;
    }

    public DeleteMailRequest(string id, string passthrough) : base() {
      this.id = id;
      this.passthrough = passthrough;
    }

    public string id { get; set; }

    public override string ToString() {
      return "DeleteMailRequest: \n" +
        "  id: " + id + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
