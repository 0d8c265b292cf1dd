/*
 * Request carrying one LeaderboardEntry to set, plus a passthrough. ToString puts the entry's own
 * text on the line after its label, so a null entry leaves that line blank.
 */
namespace zenmetor.Gluon {

  public class SetLeaderboardEntryRequest : AbstractGluonMessage {

    public SetLeaderboardEntryRequest(LeaderboardEntry entry) : base() {
      this.entry = entry;
      this.passthrough = null;
    }

    public SetLeaderboardEntryRequest(LeaderboardEntry entry, string passthrough) : base() {
      this.entry = entry;
      this.passthrough = passthrough;
    }

    public LeaderboardEntry entry { get; set; }

    public override string ToString() {
      return "SetLeaderboardEntryRequest: \n" +
        "  entry: \n" + entry + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
