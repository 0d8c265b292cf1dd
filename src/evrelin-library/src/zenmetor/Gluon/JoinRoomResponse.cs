/*
 * Reply carrying the room name for a join request, which ToString prints before the inherited
 * status text.
 */
namespace zenmetor.Gluon {
  public class JoinRoomResponse : AbstractGluonResponseMessage {

    public JoinRoomResponse() : base() { }
    public string roomName { get; set; }

    public override string ToString() {
      return "JoinRoomResponse: \n" +
        "  roomName: " + roomName + "\n" +
        "  " + StatusToString();
    }
  }

}
