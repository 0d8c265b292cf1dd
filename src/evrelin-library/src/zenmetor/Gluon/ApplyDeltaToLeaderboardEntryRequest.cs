/*
 * Builds a request to change one leaderboard entry, picked by leaderboard name and owner id, by a
 * signed amount. ToString renders the request as labelled, indented text.
 */
namespace zenmetor.Gluon {

  public class ApplyDeltaToLeaderboardEntryRequest : AbstractGluonMessage {

    /// <summary>
    /// Leaves the inherited passthrough null; the four-argument overload sets it instead.
    /// </summary>
    public ApplyDeltaToLeaderboardEntryRequest(string leaderboardName,
                                               string ownerId,
                                               long delta) : base() {
      this.leaderboardName = leaderboardName;
      this.ownerId = ownerId;
      this.delta = delta;
      this.passthrough = null;
    }

    public ApplyDeltaToLeaderboardEntryRequest(string leaderboardName,
                                               string ownerId,
                                               long delta,
                                               string passthrough) : base() {
      this.leaderboardName = leaderboardName;
      this.ownerId = ownerId;
      this.delta = delta;
      this.passthrough = passthrough;
    }

    public string leaderboardName { get; set; }
    public string ownerId { get; set; }
    /// <summary>
    /// This is a signed 64-bit amount, and nothing here rejects zero or limits its range.
    /// </summary>
    public long delta { get; set; }

    /// <summary>
    /// A null name or owner prints as an empty value, because string concatenation treats null as
    /// empty.
    /// </summary>
    public override string ToString() {
      return "ApplyDeltaToLeaderboardEntryRequest: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  ownerId: " + ownerId + "\n" +
        "  delta: " + delta + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
