/*
 * Leaderboard data holders: LeaderboardEntry carries the board name, owner id, numeric value and
 * optional extra text, and RankedLeaderboardEntry adds a rank to it. Both render as indented
 * name/value lines, with the ranked form appending its rank after the base fields.
 */
namespace zenmetor.Gluon {
    using UnityEngine;


    /// <summary>
    /// Adds "entryValueRank" to a leaderboard entry.
    /// </summary>
    public class RankedLeaderboardEntry : LeaderboardEntry {

        public RankedLeaderboardEntry() : base() {}

        public long entryValueRank {
            get; set;
        }

        public override string ToString() {
            string toReturn = base.ToString() + "\n" +
                "    entryValueRank: " + entryValueRank;
            return toReturn;
        }
    }


    public class LeaderboardEntry {

        public LeaderboardEntry(string leaderboardName, string ownerId, long value) {
            this.leaderboardName = leaderboardName;
            this.ownerId = ownerId;
            this.value = value;
        }
        /// <summary>
        /// extraInfo is set by neither constructor and stays null until assigned, so it prints as
        /// an empty value.
        /// </summary>
        public LeaderboardEntry() {}

        public string leaderboardName {
            get; set;
        }
        public string ownerId {
            get; set;
        }
        public long value {
            get; set;
        }
        public string extraInfo {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "    leaderboardName: " + leaderboardName + "\n" +
                "    ownerId: " + ownerId + "\n" +
                "    value: " + value + "\n" +
                "    extraInfo: " + extraInfo;
            return toReturn;
        }
    }
}
