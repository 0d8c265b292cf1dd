/*
 * Request carrying a batch of LeaderboardEntry objects to set, with an optional passthrough that
 * the one-argument constructor leaves null.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class SetLeaderboardEntriesRequest : AbstractGluonMessage {

    public SetLeaderboardEntriesRequest(List<LeaderboardEntry> entries) : base() {
      this.entries = entries;
      this.passthrough = null;
    }

    public SetLeaderboardEntriesRequest(List<LeaderboardEntry> entries, string passthrough) : base() {
      this.entries = entries;
      this.passthrough = passthrough;
    }

    public List<LeaderboardEntry> entries { get; set; }

    public override string ToString() {
      // Entries print on one line, each through its own ToString and followed by two spaces; a
      // null list prints nothing after the label.
      string temp = string.Empty;
      if (entries != null) {
        foreach (LeaderboardEntry entry in entries) {
          temp = temp + entry + "  ";
        }
      }
      return "SetLeaderboardEntriesRequest: \n" +
        "  entries: " + temp + "\n" +
        "  passthrough: " + passthrough;
    }
  }
}
