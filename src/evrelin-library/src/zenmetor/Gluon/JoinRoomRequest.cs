/*
 * Request naming a room to join, with an optional passthrough that the one-argument constructor
 * leaves null. ToString prints the room and the passthrough on labelled lines.
 */
namespace zenmetor.Gluon {
  public class JoinRoomRequest : AbstractGluonMessage {

    public JoinRoomRequest(string roomName) : base() {
      this.roomName = roomName;
      this.passthrough = null;
    }

    public JoinRoomRequest(string roomName, string passthrough) : base() {
      this.roomName = roomName;
      this.passthrough = passthrough;
    }

    public string roomName { get; set; }

    public override string ToString() {
      return "JoinRoomRequest: \n" +
        "  roomName: " + roomName + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
