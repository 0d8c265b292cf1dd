/*
 * Wraps a list of MatchmakingScore entries with the inherited passthrough. It has the same shape
 * as the delta request, but its elements are MatchmakingScore rather than MatchmakingScoreDelta.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class SetMatchmakingScoresRequest : AbstractGluonMessage {

        public SetMatchmakingScoresRequest(List<MatchmakingScore> matchmakingScores) {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = null;
        }

        public SetMatchmakingScoresRequest(List<MatchmakingScore> matchmakingScores, string passthrough) {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = passthrough;
        }

        public List<MatchmakingScore> matchmakingScores { get; set; }

        public override string ToString() {

            string _matchmakingScores = string.Empty;
            // Each score prints on its own line after the header, and no extra newline follows. A
            // null list therefore puts passthrough directly on the line after the header.
            if (matchmakingScores != null) {
                foreach (MatchmakingScore m in matchmakingScores) {
                    _matchmakingScores += m + "\n";
                }
            }

            string r = "SetMatchmakingScoresRequest: \n"
                     + "  matchmakingScores: \n" + _matchmakingScores
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
