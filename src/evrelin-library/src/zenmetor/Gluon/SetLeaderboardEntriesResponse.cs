/*
 * Reply listing leaderboard names, followed by the inherited status.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class SetLeaderboardEntriesResponse : AbstractGluonResponseMessage {

    public SetLeaderboardEntriesResponse() : base() { }
    public List<string> leaderboardNames { get; set; }

    public override string ToString() {
      // Names print one per line under the label, and the status follows directly, so a null list
      // puts the status right under the label.
      string temp = string.Empty;
      if (leaderboardNames != null) {
        foreach (string leaderboardName in leaderboardNames) {
          temp = temp + leaderboardName + "\n";
        }
      }
      return "SetLeaderboardEntriesResponse: \n" +
        "  leaderboardNames: \n" + temp + "  " + StatusToString();
    }
  }

}
