/*
 * Request to remove the entry one owner id holds in a named leaderboard, with an optional
 * passthrough.
 */
namespace zenmetor.Gluon {

  public class RemoveLeaderboardEntryRequest : AbstractGluonMessage {

    /// <summary>
    /// The two-argument overload leaves passthrough null, and the three-argument one stores the
    /// given value.
    /// </summary>
    public RemoveLeaderboardEntryRequest(string leaderboardName,
                                         string ownerId) : base() {
      this.leaderboardName = leaderboardName;
      this.ownerId = ownerId;
      this.passthrough = null;
    }

    public RemoveLeaderboardEntryRequest(string leaderboardName,
                                         string ownerId,
                                         string passthrough) : base() {
      this.leaderboardName = leaderboardName;
      this.ownerId = ownerId;
      this.passthrough = passthrough;
    }

    public string leaderboardName { get; set; }
    public string ownerId { get; set; }

    /// <summary>
    /// Null fields print as empty values, since string concatenation treats null as empty, so the
    /// output keeps all three labelled lines.
    /// </summary>
    public override string ToString() {
      return "RemoveLeaderboardEntryRequest: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  ownerId: " + ownerId + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
