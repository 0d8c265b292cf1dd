/*
 * Request naming a leaderboard, a minRank and maxRank pair and an EntityType, with an optional
 * passthrough. ToString prints each field on its own labelled line.
 */
namespace zenmetor.Gluon {

  public class GetLeaderboardEntriesByRankRangeRequest : AbstractGluonMessage {

    public GetLeaderboardEntriesByRankRangeRequest(string leaderboardName,
      long minRank,
      long maxRank,
      EntityType type) : base() {
      this.leaderboardName = leaderboardName;
      this.minRank = minRank;
      this.maxRank = maxRank;
      this.type = type;
      this.passthrough = null;
    }

    /// <summary>
    /// This overload takes passthrough before type, unlike the property order, so positional
    /// callers must pass the string fourth.
    /// </summary>
    public GetLeaderboardEntriesByRankRangeRequest(string leaderboardName,
      long minRank,
      long maxRank,
      string passthrough,
      EntityType type) : base() {
      this.leaderboardName = leaderboardName;
      this.minRank = minRank;
      this.maxRank = maxRank;
      this.type = type;
      this.passthrough = passthrough;
    }

    public string leaderboardName { get; set; }
    /// <summary>
    /// Nothing here checks that minRank is at most maxRank or that either bound is positive.
    /// </summary>
    public long minRank { get; set; }
    public long maxRank { get; set; }
    public EntityType type { get; set; }

    public override string ToString() {
      // The type field prints as its enum member name, since concatenation calls the enum's
      // ToString.
      return "GetLeaderboardEntriesByRankRangeRequest: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  minRank: " + minRank + "\n" +
        "  maxRank: " + maxRank + "\n" +
        "  type: " + type + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
