/*
 * Holds the PlayerAndAttributes list of a set-and-unlock response, assigned through the property
 * after construction.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;
    
    public class SetAttributesAndUnlockResponse : AbstractGluonResponseMessage {
        
        public SetAttributesAndUnlockResponse (){
        }
        
        public List <PlayerAndAttributes> playerAndAttributes {
            get;
            set;
        }
        
        public override string ToString () {
            
            string _playerAndAttributes = string.Empty;
            // A null list leaves the label empty. Otherwise the entries start on the label line,
            // each ends in a newline, and one more newline precedes the inherited status line.
            if (playerAndAttributes != null) {
                foreach ( PlayerAndAttributes pAA in playerAndAttributes) {
                    _playerAndAttributes += pAA + "\n";
                }
            }
            
            string r = "SetAttributesAndUnlockResponse: \n"
                + "  playerAndAttributes: " + _playerAndAttributes + "\n"
                + "  " + StatusToString();
                
            return r;
        }
    }
}
