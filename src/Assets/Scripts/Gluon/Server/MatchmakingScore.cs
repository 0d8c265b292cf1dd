/*
 * Three data holders for matchmaking scores, all keyed by a matchmaking id and a player id.
 * MatchmakingScore carries a score, MatchmakingScoreDelta a long delta, and RankedMatchmakingScore
 * a score together with its rank and a nickname. Each ToString prints its fields as
 * four-space-indented lines.
 */
namespace zenmetor.Gluon {
    using UnityEngine;


    public class MatchmakingScoreDelta {

        public MatchmakingScoreDelta(string matchmakingId, string playerId, long delta) {
            this.matchmakingId = matchmakingId;
            this.playerId = playerId;
            this.delta = delta;
        }
        public MatchmakingScoreDelta() {}

        public string matchmakingId {
            get; set;
        }
        public string playerId {
            get; set;
        }
        public long delta {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "    matchmakingId: " + matchmakingId + "\n" +
                "    playerId: " + playerId + "\n" +
                "    delta: " + delta;
            return toReturn;
        }
    }

    public class RankedMatchmakingScore {

        /// <summary>
        /// The mickname argument is stored in nickname.
        /// </summary>
        public RankedMatchmakingScore(string matchmakingId, string playerId, long score, long rank, string mickname) {
            this.matchmakingId = matchmakingId;
            this.playerId = playerId;
            this.score = score;
            this.rank = rank;
            this.nickname = mickname;
        }
        /// <summary>
        /// The parameterless constructors here and below leave ids and nickname null and numbers
        /// zero, which ToString prints as empty values and 0.
        /// </summary>
        public RankedMatchmakingScore() {}

        public string matchmakingId {
            get; set;
        }
        public string playerId {
            get; set;
        }
        public long score {
            get; set;
        }
        /// <summary>
        /// Rank and score are independent fields; nothing here derives one from the other or checks
        /// that they agree.
        /// </summary>
        public long rank {
            get; set;
        }
        public string nickname {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "    matchmakingId: " + matchmakingId + "\n" +
                "    playerId: " + playerId + "\n" +
                "    score: " + score + "\n" +
                "    rank: " + rank + "\n" +
                "    nickname: " + nickname;
            return toReturn;
        }
    }

    public class MatchmakingScore {

        public MatchmakingScore(string matchmakingId, string playerId, long score) {
            this.matchmakingId = matchmakingId;
            this.playerId = playerId;
            this.score = score;
        }
        public MatchmakingScore() {}

        public string matchmakingId {
            get; set;
        }
        public string playerId {
            get; set;
        }
        public long score {
            get; set;
        }

        /// <summary>
        /// Prints the fields shared by all three classes in the same order and indent the other two
        /// use.
        /// </summary>
        public override string ToString() {
            string toReturn =
                "    matchmakingId: " + matchmakingId + "\n" +
                "    playerId: " + playerId + "\n" +
                "    score: " + score;
            return toReturn;
        }
    }
}
