/*
 * Reply with no own fields; ToString prints its label and the inherited status.
 */
namespace zenmetor.Gluon {
  public class SendPrivateMessageResponse : AbstractGluonResponseMessage {

    public SendPrivateMessageResponse() : base() { }

    public override string ToString() {
      return "SendPrivateMessageResponse: \n" +
        "  " + StatusToString();
    }
  }

}
