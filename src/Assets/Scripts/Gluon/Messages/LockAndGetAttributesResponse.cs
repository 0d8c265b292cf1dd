/*
 * Holds the PlayerAndAttributes list of a lock-and-get response, assigned through the property
 * after the parameterless constructor.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;
    
    public class LockAndGetAttributesResponse : AbstractGluonResponseMessage {

        public LockAndGetAttributesResponse (){
        }
        
        public List <PlayerAndAttributes> playerAndAttributes {
            get;
            set;
        }
        
        public override string ToString () {
            
            string _playerAndAttributes = string.Empty;
            // The first entry follows the label on the same line, and each entry ends in a
            // newline. The format adds one more before the status line. A null list leaves the
            // label empty.
            if (playerAndAttributes != null) {
                foreach ( PlayerAndAttributes pAA in playerAndAttributes ) {
                    _playerAndAttributes += pAA + "\n";
                }
            }
            
            string r = "LockAndGetAttributesResponse: \n"
                + "  playerAndAttributes: " + _playerAndAttributes + "\n"
                + "  " + StatusToString();
                
            return r;
        }
    }
}
