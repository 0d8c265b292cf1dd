/*
 * Wraps a list of MatchmakingScoreDelta entries plus the inherited passthrough. The list reference
 * is stored as passed rather than copied, so later changes the caller makes to the list show up in
 * this message and in its ToString output.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class ApplyDeltaToMatchmakingScoresRequest : AbstractGluonMessage {

        public ApplyDeltaToMatchmakingScoresRequest(List<MatchmakingScoreDelta> matchmakingScores) {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = null;
        }

        public ApplyDeltaToMatchmakingScoresRequest(List<MatchmakingScoreDelta> matchmakingScores, string passthrough) {
            this.matchmakingScores = matchmakingScores;
            this.passthrough = passthrough;
        }

        public List<MatchmakingScoreDelta> matchmakingScores { get; set; }

        public override string ToString() {
            string _matchmakingScores = string.Empty;
            // A null list yields an empty block, so the output goes straight from the
            // matchmakingScores header to the passthrough line. Otherwise each delta gets its own
            // line from its ToString text.
            if (matchmakingScores != null) {
                foreach (MatchmakingScoreDelta m in matchmakingScores) {
                    _matchmakingScores += m + "\n";
                }
            }

            string r = "ApplyDeltaToMatchmakingScoresRequest: \n"
                     + "  matchmakingScores: \n" + _matchmakingScores
                     + "  passthrough: " + passthrough;

            return r;
        }
    }
}
