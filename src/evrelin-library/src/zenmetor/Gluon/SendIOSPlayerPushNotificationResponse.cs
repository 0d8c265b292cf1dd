/*
 * Reply with no fields of its own; ToString prints only its label and the inherited status text.
 */
namespace zenmetor.Gluon {

  public class SendIOSPlayerPushNotificationResponse : AbstractGluonResponseMessage {

    public SendIOSPlayerPushNotificationResponse() : base() { }

    public override string ToString() {
      return "SendIOSPlayerPushNotificationResponse: \n" +
        "  " + StatusToString();
    }
  }

}
