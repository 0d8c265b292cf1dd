/*
 * Reply with a leaderboard name, a list of ranked entries and a 64-bit totalEntries count, which
 * is kept apart from the list's own length.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class GetLeaderboardEntriesByRankRangeResponse : AbstractGluonResponseMessage {

    public GetLeaderboardEntriesByRankRangeResponse() : base() { }
    public string leaderboardName { get; set; }
    public List<RankedLeaderboardEntry> entries { get; set; }
    public long totalEntries { get; set; }

    public override string ToString() {
      // Each entry's own ToString is followed by a newline, so entries stack under the "entries:"
      // label; a null list leaves that block empty.
      string temp = string.Empty;
      if (entries != null) {
        foreach (RankedLeaderboardEntry entry in entries) {
          temp = temp + entry + "\n";
        }
      }
      return "GetLeaderboardEntriesByRankRangeResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  entries: \n" + temp +
        "  totalEntries: " + totalEntries + "\n" +
        "  " + StatusToString();
    }
  }

}
