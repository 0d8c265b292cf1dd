/*
 * Reply carrying a mail id string, which ToString prints before the inherited status text.
 */
namespace zenmetor.Gluon {
  public class SendMailResponse : AbstractGluonResponseMessage {

    public SendMailResponse() : base() { }
    public string id { get; set; }

    public override string ToString() {
      return "SendMailResponse: \n" +
        "  id: " + id + "\n" +
        "  " + StatusToString();
    }
  }

}
