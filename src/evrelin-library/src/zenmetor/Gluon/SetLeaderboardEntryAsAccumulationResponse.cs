/*
 * Reply carrying a leaderboard name, which ToString prints before the inherited status text.
 */
namespace zenmetor.Gluon {

  public class SetLeaderboardEntryAsAccumulationResponse : AbstractGluonResponseMessage {

    public SetLeaderboardEntryAsAccumulationResponse() : base() { }
    public string leaderboardName { get; set; }

    public override string ToString() {
      return "SetLeaderboardEntryAsAccumulationResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  " + StatusToString();
    }
  }

}
