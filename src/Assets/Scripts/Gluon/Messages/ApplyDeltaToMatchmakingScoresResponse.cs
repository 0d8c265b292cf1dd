/*
 * Holds the list of matchmaking ids of a delta response, set through the property after the
 * parameterless constructor.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class ApplyDeltaToMatchmakingScoresResponse : AbstractGluonResponseMessage {

        public ApplyDeltaToMatchmakingScoresResponse() { }

        public List<string> matchmakingIds { get; set; }

        public override string ToString() {

            string _matchmakingIds = string.Empty;
            // Each id gets its own line. A null list prints nothing between the header and the
            // status line, and a null id leaves an empty line.
            if (matchmakingIds != null) {
                foreach (string matchmakingId in matchmakingIds) {
                    _matchmakingIds += matchmakingId + "\n";
                }
            }

            string r = "ApplyDeltaToMatchmakingScoresResponse: \n"
                     + "  matchmakingIds: \n" + _matchmakingIds
                     + "  " + StatusToString();

            return r;
        }
    }
}
