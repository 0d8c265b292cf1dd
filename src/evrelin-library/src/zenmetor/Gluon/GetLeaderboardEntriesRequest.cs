/*
 * Request for the entries that a list of owner ids hold in one named leaderboard, filtered by
 * EntityType, with an optional passthrough.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {

  public class GetLeaderboardEntriesRequest : AbstractGluonMessage {

    public GetLeaderboardEntriesRequest(string leaderboardName,
                                        List<string> ownerIds,
                                        EntityType type) : base() {
      this.leaderboardName = leaderboardName;
      // Stores the caller's list reference as given, so later changes to that list show up in this
      // request.
      this.ownerIds = ownerIds;
      this.type = type;
      this.passthrough = null;
    }

    /// <summary>
    /// Passthrough comes third here, ahead of type, so the two overloads differ in argument order
    /// as well as count.
    /// </summary>
    public GetLeaderboardEntriesRequest(string leaderboardName,
                                        List<string> ownerIds,
                                        string passthrough,
                                        EntityType type) : base() {
      this.leaderboardName = leaderboardName;
      this.ownerIds = ownerIds;
      this.type = type;
      this.passthrough = passthrough;
    }

    public string leaderboardName { get; set; }
    public List<string> ownerIds { get; set; }
    public EntityType type { get; set; }

    public override string ToString() {
      // Owner ids are each followed by two spaces, e.g. ["p1", "p2"] gives "p1  p2  "; a null list
      // gives an empty field.
      string temp = string.Empty;
      if (ownerIds != null) {
        foreach (string ownerId in ownerIds) {
          temp = temp + ownerId + "  ";
        }
      }
      return "GetLeaderboardEntriesRequest: \n" +
        "  leaderboardName: " + leaderboardName + "\n" +
        "  ownerIds: " + temp + "\n" +
        "  type: " + type + "\n" +
        "  passthrough: " + passthrough;
    }
  }

}
