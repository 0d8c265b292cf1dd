/*
 * Incoming room message holding the sender's PlayerInfo, the room name, the text and a timestamp.
 * With only a parameterless constructor, fields are set through setters, and ToString uses
 * DateTime's culture-dependent default format.
 */
using System;

namespace zenmetor.Gluon {

  public class ReceiveRoomMessageNotification : AbstractGluonMessage {

    public ReceiveRoomMessageNotification() : base() { }
    public PlayerInfo fromPlayerInfo { get; set; }
    public string room { get; set; }
    public string message { get; set; }
    public DateTime timestamp { get; set; }

    public override string ToString() {
      return "ReceiveRoomMessageNotification: \n" +
        "  fromPlayerInfo: " + fromPlayerInfo + "\n" +
        "  room: " + room + "\n" +
        "  message: " + message + "\n" +
        "  timestamp: " + timestamp;
    }
  }
}
