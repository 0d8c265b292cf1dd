/*
 * Reply to a leaderboard delta request, carrying the leaderboard name. ToString adds the inherited
 * StatusToString text as its last line.
 */
namespace zenmetor.Gluon {

  public class ApplyDeltaToLeaderboardEntryResponse : AbstractGluonResponseMessage {

    public ApplyDeltaToLeaderboardEntryResponse() : base() { }
    public string leaderboardName { get; set; }

    public override string ToString() {
      return "ApplyDeltaToLeaderboardEntryResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  " + StatusToString();
    }
  }

}
