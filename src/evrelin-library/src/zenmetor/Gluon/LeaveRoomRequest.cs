/*
 * Request naming a room to leave, with an optional passthrough that the one-argument constructor
 * leaves null. ToString prints the room and the passthrough on labelled lines.
 */
namespace zenmetor.Gluon {
  public class LeaveRoomRequest : AbstractGluonMessage {

    public LeaveRoomRequest(string roomName) : base() {
      this.roomName = roomName;
      this.passthrough = null;
    }

    public LeaveRoomRequest(string roomName, string passthrough) : base() {
      this.roomName = roomName;
      this.passthrough = passthrough;
    }

    public string roomName { get; set; }

    public override string ToString() {
      return "LeaveRoomRequest: \n" +
        "  roomName: " + roomName + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
