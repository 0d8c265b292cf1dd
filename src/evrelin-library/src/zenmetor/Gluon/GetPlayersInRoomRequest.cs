/*
 * Request naming one room, plus an optional passthrough that the one-argument constructor sets to
 * null. ToString prints both on labelled lines.
 */
namespace zenmetor.Gluon {
  public class GetPlayersInRoomRequest : AbstractGluonMessage {

    public GetPlayersInRoomRequest(string roomName) : base() {
      this.roomName = roomName;
      this.passthrough = null;
    }

    public GetPlayersInRoomRequest(string roomName, string passthrough) : base() {
      this.roomName = roomName;
      this.passthrough = passthrough;
    }

    public string roomName { get; set; }

    public override string ToString() {
      return "GetPlayersInRoomRequest: \n" +
        "  roomName: " + roomName + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
