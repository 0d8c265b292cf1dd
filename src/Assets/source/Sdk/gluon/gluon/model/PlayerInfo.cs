/*
 * Identifies a player by id, with an optional nickname. Two instances count as equal when their
 * player ids match.
 */
namespace zenmetor.Gluon
{
	public class PlayerInfo
	{
	    public PlayerInfo(){
	    }
	    
	    public PlayerInfo(string playerId){
	        this.playerId = playerId;
	    }
	    
	    public PlayerInfo(string playerId, string nickName){
	        this.playerId = playerId;
	        this.nickName = nickName;
	    }

	    public string playerId { get; set; }

	    public string nickName { get; set; }

        /// <summary>
        /// Only playerId is compared, so nicknames are ignored. Another object matches if its
        /// ToString equals playerId, so a plain id string can compare equal. Two null ids are
        /// equal.
        /// </summary>
        public override bool Equals(object o){
			if(o is PlayerInfo){
				return string.Equals(playerId, ((PlayerInfo)o).playerId);
			}
			return o != null && string.Equals(playerId, o.ToString());
        }

        /// <summary>
        /// Every instance returns 0, so equal objects always share a hash code. Hashed collections
        /// then put all instances in one bucket.
        /// </summary>
        public override int GetHashCode() {
			return 0;
        } 
       
	    public override string ToString()
	    {
	    	string output = "    playerId: " + playerId + "\n    nickName: " + nickName;
	        return output;
	    }
	}
}
