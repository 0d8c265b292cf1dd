/*
 * Plain data holder for a request from another player to join a group: the request id, the
 * requesting player, the group's name and type, and the creation time. ToString nests the player's
 * text.
 */
using System;
namespace zenmetor.Gluon
{
	public class ReceivedJoinGroupRequest
	{
	    public ReceivedJoinGroupRequest(string requestId, PlayerInfo playerInfo, string groupName, string groupType, DateTime createDate) {
	        this.requestId = requestId;
	        this.playerInfo = playerInfo;
	        this.groupName = groupName;
	        this.groupType = groupType;
	        this.createDate = createDate;
	    }

	    /// <summary>
	    /// Leaves createDate at DateTime.MinValue and every reference null until the setters fill
	    /// them.
	    /// </summary>
	    public ReceivedJoinGroupRequest() { }


	    public string requestId { get; set; }

	    public PlayerInfo playerInfo { get; set; }

	    public string groupName { get; set; }

	    public string groupType { get; set; }

	    public DateTime createDate { get; set; }

	    public override string ToString()
	    {
	        // The player begins on a new line, and a null player prints as an empty line.
	        string output = @"    requestId: " + requestId
	                        + @"
    playerInfo: " + @"
" + playerInfo
	                        + @"
    groupName: " + groupName
	                        + @"
    groupType: " + groupType
	                        + @"
    createDate: " + createDate;
	        return output;
	    }
	}
}
