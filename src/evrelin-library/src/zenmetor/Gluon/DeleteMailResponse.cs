/*
 * Reply to a mail deletion, carrying the mail id, which ToString prints before the inherited
 * StatusToString text.
 */
namespace zenmetor.Gluon {
  public class DeleteMailResponse : AbstractGluonResponseMessage {

    public DeleteMailResponse() : base() { }
    public string id { get; set; }

    public override string ToString() {
      return "DeleteMailResponse: \n" +
        "  id: " + id + "\n" +
        "  " + StatusToString();
    }
  }

}
