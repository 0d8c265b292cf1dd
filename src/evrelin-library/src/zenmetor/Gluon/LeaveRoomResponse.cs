/*
 * Reply carrying the room name for a leave request, which ToString prints before the inherited
 * status text.
 */
namespace zenmetor.Gluon {
  public class LeaveRoomResponse : AbstractGluonResponseMessage {

    public LeaveRoomResponse() : base() { }
    public string roomName { get; set; }

    public override string ToString() {
      return "LeaveRoomResponse: \n" +
        "  roomName: " + roomName + "\n" +
        "  " + StatusToString();
    }
  }

}
