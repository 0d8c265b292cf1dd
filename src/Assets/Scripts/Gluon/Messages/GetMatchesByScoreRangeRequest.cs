/*
 * Gathers the parameters of a score-range match query: a matchmaking id, a presence type, a player
 * id, a long minScore and maxScore, and an int numMatches, plus the inherited passthrough. The two
 * constructors assign the same six fields and differ only in where passthrough comes from.
 */
namespace zenmetor.Gluon {
    public class GetMatchesByScoreRangeRequest : AbstractGluonMessage {

        /// <summary>
        /// Values are stored as given. Nothing here compares minScore with maxScore or checks
        /// numMatches, so those ranges are up to the caller.
        /// </summary>
        public GetMatchesByScoreRangeRequest(string matchmakingId, PresenceType presenceType,
                                             string playerId, long minScore, long maxScore, int numMatches) {
            this.matchmakingId = matchmakingId;
            this.presenceType = presenceType;
            this.playerId = playerId;
            this.minScore = minScore;
            this.maxScore = maxScore;
            this.numMatches = numMatches;
            this.passthrough = null;
        }

        public GetMatchesByScoreRangeRequest(string matchmakingId, PresenceType presenceType,
                                             string playerId, long minScore, long maxScore, int numMatches, string passthrough) {
            this.matchmakingId = matchmakingId;
            this.presenceType = presenceType;
            this.playerId = playerId;
            this.minScore = minScore;
            this.maxScore = maxScore;
            this.numMatches = numMatches;
            this.passthrough = passthrough;
        }

        public string matchmakingId { get; set; }
        public PresenceType presenceType { get; set; }
        public string playerId { get; set; }
        public long minScore { get; set; }
        public long maxScore { get; set; }
        public int numMatches { get; set; }

        /// <summary>
        /// Scores print as plain long values, for example 100 and 250. presenceType prints as its
        /// own ToString text, and passthrough comes last with no trailing newline.
        /// </summary>
        public override string ToString() {
            string r = "GetMatchesByScoreRangeRequest: \n"
                     + "  matchmakingId: " + matchmakingId + "\n"
                     + "  presenceType: " + presenceType + "\n"
                     + "  playerId: " + playerId + "\n"
                     + "  minScore: " + minScore + "\n"
                     + "  maxScore: " + maxScore + "\n"
                     + "  numMatches: " + numMatches + "\n"
                     + "  passthrough: " + passthrough;
            return r;
        }
    }
}
