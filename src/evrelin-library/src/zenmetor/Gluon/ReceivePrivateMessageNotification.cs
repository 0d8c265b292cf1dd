/*
 * Incoming private message holding the sender's PlayerInfo, the text and a DateTime timestamp. The
 * only constructor takes no arguments, so these are filled through setters.
 */
using System;

namespace zenmetor.Gluon {

  public class ReceivePrivateMessageNotification : AbstractGluonMessage {

    public ReceivePrivateMessageNotification() : base() { }
    public PlayerInfo fromPlayerInfo { get; set; }
    public string message { get; set; }
    /// <summary>
    /// ToString prints this value in DateTime's default, culture-dependent format.
    /// </summary>
    public DateTime timestamp { get; set; }

    public override string ToString() {
      return "ReceivePrivateMessageNotification: \n" +
        "  fromPlayerInfo: " + fromPlayerInfo + "\n" +
        "  message: " + message + "\n" +
        "  timestamp: " + timestamp;
    }
  }
}
