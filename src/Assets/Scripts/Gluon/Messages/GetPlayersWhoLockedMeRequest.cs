/*
 * Collects maxResultsToReturn and firstResult plus a list of attribute names, with the inherited
 * passthrough. Both constructors assign the same three fields, and the list reference is kept as
 * passed rather than copied.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
    public class GetPlayersWhoLockedMeRequest : AbstractGluonMessage {

        public GetPlayersWhoLockedMeRequest (int maxResultsToReturn, int firstResult, List<string> attributeNames) {
            this.maxResultsToReturn = maxResultsToReturn;
            this.firstResult = firstResult;
            this.attributeNames = attributeNames;
            this.passthrough = null;
        }

        public GetPlayersWhoLockedMeRequest (int maxResultsToReturn, int firstResult, List<string> attributeNames, string passthrough) {
            this.maxResultsToReturn = maxResultsToReturn;
            this.firstResult = firstResult;
            this.attributeNames = attributeNames;
            this.passthrough = passthrough;
        }
        
        public int maxResultsToReturn { get; set; }
        public int firstResult { get; set; }
        public List<string> attributeNames { get; set; }
        
        public override string ToString () {

            string _attributeNames = string.Empty;
            // Names are joined on one line, each followed by a single space, so a list of "a" and
            // "b" prints as "a b " with a trailing space. A null or empty list leaves nothing
            // after the label.
            if (attributeNames != null) {
                foreach ( string a in attributeNames ) {
                    _attributeNames += a + " ";
                }
            }

            string r = "GetPlayersWhoLockedMeRequest: \n"
                + "  maxResultsToReturn: " + maxResultsToReturn + "\n"
                + "  firstResult: " + firstResult + "\n"
                + "  attributeNames: " + _attributeNames + "\n"
                + "  passthrough: " + passthrough;
            return r;
        }
    }
}
