/*
 * Reply carrying a leaderboard name, its ranked entries and the inherited status.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class GetLeaderboardEntriesResponse : AbstractGluonResponseMessage {

    public GetLeaderboardEntriesResponse() : base() { }
    public string leaderboardName { get; set; }
    public List<RankedLeaderboardEntry> entries { get; set; }

    public override string ToString() {
      string temp = string.Empty;
      if (entries != null) {
        foreach (RankedLeaderboardEntry entry in entries) {
          temp = temp + entry + "\n";
        }
      }
      // No separator is added before the status line, because each entry already ends with a
      // newline; an empty or null list puts the status directly under "entries:".
      return "GetLeaderboardEntriesResponse: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  entries: \n" + temp + "  " + StatusToString();
    }
  }

}
