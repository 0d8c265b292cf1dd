/*
 * Holds the metadata sent with a message: a timestamp, message, player and game ids, and a message
 * type. Callers either pass every value explicitly or let the parameterless constructor fill most
 * of them from the Gluon singleton.
 */
using System;

namespace zenmetor.Gluon
{
	public class CGSHeader
	{
	    public CGSHeader(long utc_timestamp, string messageId, string playerId, string gameId, string messageType) {
	        this.utc_timestamp = utc_timestamp;
	        this.messageId = messageId;
	        this.playerId = playerId;
	        this.gameId = gameId;
	        this.messageType = messageType;
	    }
	    
	    /// <summary>
	    /// Reads Gluon.Instance and its playerInfo, so both must be set up before this runs.
	    /// messageId and messageType are left null for the caller to assign.
	    /// </summary>
	    public CGSHeader() {
	        // DateTime.Ticks counts 100-nanosecond units since year 1, not Unix seconds or
	        // milliseconds.
	        this.utc_timestamp = DateTime.UtcNow.Ticks;
	        this.messageId = null;
	        this.playerId = Gluon.Instance.playerInfo.playerId;
	        this.gameId = Gluon.Instance.gameId;
	        this.messageType = null;
	    }

	    public long utc_timestamp { get; set; }

	    public string messageId { get; set; }

	    public string playerId { get; set; }

	    public string gameId { get; set; }

	    public string messageType { get; set; }
	    
	    public override string ToString()
	    {
	    	string output = 
@"        CGSHeader: 
          utc_timestamp: " + this.utc_timestamp
+ @"
          messageId: " + this.messageId
+ @"
          playerId: " + this.playerId
+ @"
          gameId: " + this.gameId
+ @"
          messageType: " + this.messageType;
	        return output;
	    }

	}
}
