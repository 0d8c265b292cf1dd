/*
 * Reply to an entry removal, carrying the leaderboard name, which ToString prints before the
 * inherited status text.
 */
namespace zenmetor.Gluon {

  public class RemoveLeaderboardEntryResponse : AbstractGluonResponseMessage {

    public RemoveLeaderboardEntryResponse() : base() { }
    public string leaderboardName { get; set; }

    public override string ToString() {
      return "RemoveLeaderboardEntryResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  " + StatusToString();
    }
  }

}
