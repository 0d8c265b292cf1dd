/*
 * Reply naming a room and listing PlayerInfo objects for it, followed by the inherited status.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
  public class GetPlayersInRoomResponse : AbstractGluonResponseMessage {

    public GetPlayersInRoomResponse() : base() { }
    public string roomName { get; set; }
    public List<PlayerInfo> players { get; set; }

    public override string ToString() {
      string temp = string.Empty;
      // Each player's ToString is followed by a newline, and a null list prints nothing.
      if (players != null) {
        foreach (PlayerInfo player in players) {
          temp = temp + player + "\n";
        }
      }
      return "GetPlayersInRoomResponse: \n" +
        "  roomName: " + roomName + "\n" +
        "  players: " + temp + "\n" +
        "  " + StatusToString();
    }
  }

}
