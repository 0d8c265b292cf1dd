/*
 * Holds the matchmaking id and the ranked score entries of a score-range response, set through
 * setters after construction.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;

    public class GetMatchesByScoreRangeResponse : AbstractGluonResponseMessage {

        public GetMatchesByScoreRangeResponse() { }

        public string matchmakingId { get; set; }
        public List<RankedMatchmakingScore> entries { get; set; }

        public override string ToString() {

            string _entries = string.Empty;
            // The first entry follows the entries label on the same line, and each entry ends in a
            // newline. The format's own newline then leaves a blank line before the status line. A
            // null list prints an empty label instead.
            if (entries != null) {
                foreach (RankedMatchmakingScore e in entries) {
                    _entries += e + "\n";
                }
            }

            string r = "GetMatchesByScoreRangeResponse: \n"
                     + "  matchmakingId: " + matchmakingId + "\n"
                     + "  entries: " + _entries + "\n"
                     + "  " + StatusToString();
            return r;
        }
    }
}
