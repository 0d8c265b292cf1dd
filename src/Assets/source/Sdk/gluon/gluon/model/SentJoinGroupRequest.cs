/*
 * Plain data holder for a join request this player sent: the request id, the group's name and
 * type, and the creation time. Unlike the received form, it holds no player, since the sender is
 * the player itself.
 */
using System;

namespace zenmetor.Gluon
{
	public class SentJoinGroupRequest
	{
	    public SentJoinGroupRequest(string requestId, string groupName, string groupType, DateTime createDate) {
	        this.requestId = requestId;
	        this.groupName = groupName;
	        this.groupType = groupType;
	        this.createDate = createDate;
	    }

	    public SentJoinGroupRequest() { }

	    public string requestId { get; set; }

	    public string groupName { get; set; }

	    public string groupType { get; set; }

	    public DateTime createDate { get; set; }

	    public override string ToString()
	    {
	        // Prints the four fields on separate indented lines, and null strings print as empty.
	        string output = @"    requestId: " + requestId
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
