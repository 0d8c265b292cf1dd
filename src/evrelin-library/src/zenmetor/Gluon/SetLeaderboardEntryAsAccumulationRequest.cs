/*
 * Request pairing a source leaderboard and a list of source owner ids with a target leaderboard
 * and one target owner id, plus an optional passthrough. ToString prints each field on a labelled
 * line.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class SetLeaderboardEntryAsAccumulationRequest : AbstractGluonMessage {

    public SetLeaderboardEntryAsAccumulationRequest(string sourceLeaderboardName,
                                                    List<string> sourceOwnerIds,
                                                    string targetLeaderboardName,
                                                    string targetOwnerId) : base() {
      // Stores the caller's list reference rather than a copy, so edits to that list after
      // construction change this request.
      this.sourceLeaderboardName = sourceLeaderboardName;
      this.sourceOwnerIds = sourceOwnerIds;
      this.targetLeaderboardName = targetLeaderboardName;
      this.targetOwnerId = targetOwnerId;
      this.passthrough = null;
    }

    public SetLeaderboardEntryAsAccumulationRequest(string sourceLeaderboardName,
                                                    List<string> sourceOwnerIds,
                                                    string targetLeaderboardName,
                                                    string targetOwnerId,
                                                    string passthrough) : base() {
      this.sourceLeaderboardName = sourceLeaderboardName;
      this.sourceOwnerIds = sourceOwnerIds;
      this.targetLeaderboardName = targetLeaderboardName;
      this.targetOwnerId = targetOwnerId;
      this.passthrough = passthrough;
    }

    public string sourceLeaderboardName { get; set; }
    /// <summary>
    /// Nothing here rejects a null or empty list or duplicate ids, and duplicates are stored and
    /// printed as given.
    /// </summary>
    public List<string> sourceOwnerIds { get; set; }
    public string targetLeaderboardName { get; set; }
    public string targetOwnerId { get; set; }

    public override string ToString() {
      // Each source id is followed by two spaces, e.g. ["a", "b"] prints "a  b  "; a null list
      // prints an empty value.
      string temp = string.Empty;
      if (sourceOwnerIds != null) {
        foreach (string sourceOwnerId in sourceOwnerIds) {
          temp = temp + sourceOwnerId + "  ";
        }
      }
      // Fields print source before target, ending with passthrough.
      return "SetLeaderboardEntryAsAccumulationRequest: \n" +
        "  sourceLeaderboardName: " + sourceLeaderboardName + "\n" +
        "  sourceOwnerIds: " + temp + "\n" +
        "  targetLeaderboardName: " + targetLeaderboardName + "\n" +
        "  targetOwnerId: " + targetOwnerId + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
