/*
 * Notice carrying a PlayerInfo; because it derives from the response base, its ToString ends with
 * the inherited status text.
 */
namespace zenmetor.Gluon {
  public class PlayerMutedNotification : AbstractGluonResponseMessage {

    public PlayerMutedNotification() : base() { }
    public PlayerInfo playerInfo { get; set; }

    public override string ToString() {
      return "PlayerMutedNotification: \n" +
        "  playerInfo: " + playerInfo + "\n" +
        "  " + StatusToString();
    }
  }
}
