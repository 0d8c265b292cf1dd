/*
 * Request carrying a room name and the message text for it, plus an optional passthrough. The
 * two-argument constructor leaves passthrough null, and ToString prints all three labelled.
 */
namespace zenmetor.Gluon {
  public class SendRoomMessageRequest : AbstractGluonMessage {

    public SendRoomMessageRequest(string room, string message) : base() {
      this.room = room;
      this.message = message;
      this.passthrough = null;
    }

    public SendRoomMessageRequest(string room, string message, string passthrough) : base() {
      this.room = room;
      this.message = message;
      this.passthrough = passthrough;
    }

    public string room { get; set; }
    public string message { get; set; }

    public override string ToString() {
      return "SendRoomMessageRequest: \n" +
        "  room: " + room + "\n" +
        "  message: " + message + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
