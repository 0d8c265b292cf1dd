/*
 * Holds the list of LockDetail entries of a who-locked-me response, set after construction through
 * the property.
 */
namespace zenmetor.Gluon {
    using System.Collections.Generic;
    
    public class GetPlayersWhoLockedMeResponse : AbstractGluonResponseMessage {

        public GetPlayersWhoLockedMeResponse (){
        }
        
        public List <LockDetail> lockDetails {
            get;
            set;
        }
        
        public override string ToString () {
            
            string _lockDetails = string.Empty;
            // The first detail follows the label on the same line, and each detail ends in a
            // newline. The format then adds another newline before the status line.
            if (lockDetails != null) {
                foreach ( LockDetail lD in lockDetails ) {
                    _lockDetails += lD + "\n";
                }
            }
            
            string r = "GetPlayersWhoLockedMeResponse: \n"
                + "  lockDetails: " + _lockDetails + "\n"
                + "  " + StatusToString();
                
            return r;
        }
    }
}
