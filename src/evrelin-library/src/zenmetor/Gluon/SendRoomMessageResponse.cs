/*
 * Reply with no own fields; ToString prints its label and the inherited status.
 */
namespace zenmetor.Gluon {
  public class SendRoomMessageResponse : AbstractGluonResponseMessage {

    public SendRoomMessageResponse() : base() { }

    public override string ToString() {
      return "SendRoomMessageResponse: \n" +
        "  " + StatusToString();
    }
  }

}
