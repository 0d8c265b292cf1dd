/*
 * Wraps a list of PlayerAndAttributes entries with the inherited passthrough. Both constructors
 * keep the list reference as passed, so edits the caller makes to it later show in this message.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon {
    public class SetAttributesAndUnlockRequest : AbstractGluonMessage {

        public SetAttributesAndUnlockRequest (List<PlayerAndAttributes> playerAndAttributes) {
            this.playerAndAttributes = playerAndAttributes;						
            this.passthrough = null;
        }

        public SetAttributesAndUnlockRequest (List<PlayerAndAttributes> playerAndAttributes, string passthrough) {
            this.playerAndAttributes = playerAndAttributes;						
            this.passthrough = passthrough;
        }
        
        public List<PlayerAndAttributes> playerAndAttributes { get; set; }  
        
        public override string ToString () {
            
            string _playerAndAttributes = string.Empty;
            // The first entry sits on the label line, each entry ends in a newline, and the format
            // adds one more. A null list therefore prints an empty label, with passthrough on the
            // next line.
            if (playerAndAttributes != null) {
                foreach ( PlayerAndAttributes pAA in playerAndAttributes ) {
                    _playerAndAttributes += pAA + "\n";
                }
            }

            string r = "SetAttributesAndUnlockRequest: \n"
                + "  playerAndAttributes: " + _playerAndAttributes + "\n"
                + "  passthrough: " + passthrough;
            return r;
        }
    }
}
