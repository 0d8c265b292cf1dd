/*
 * Reply to a single-entry set, carrying the leaderboard name, which ToString prints before the
 * inherited status.
 */
namespace zenmetor.Gluon {

  public class SetLeaderboardEntryResponse : AbstractGluonResponseMessage {

    public SetLeaderboardEntryResponse() : base() { }
    public string leaderboardName { get; set; }

    public override string ToString() {
      return "SetLeaderboardEntryResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  " + StatusToString();
    }
  }

}
