/*
 * Plain data holder for a group invitation this player received: the invitation id, the sender,
 * the target group's name and type, and the creation time. ToString nests the sender's text.
 */
using System;

namespace zenmetor.Gluon
{
	public class ReceivedGroupInvite
	{
	    public ReceivedGroupInvite(string invitationId, PlayerInfo senderPlayerInfo, string groupName, string groupType, DateTime createDate) {
	        this.invitationId = invitationId;
	        this.senderPlayerInfo = senderPlayerInfo;
	        this.groupName = groupName;
	        this.groupType = groupType;
	        this.createDate = createDate;
	    }

	    public ReceivedGroupInvite() { }
	    
	    public string invitationId { get; set; }

	    public PlayerInfo senderPlayerInfo { get; set; }

	    public string groupName { get; set; }

	    public string groupType { get; set; }
	    /// <summary>
	    /// createDate is a public field, while every other member here is a property.
	    /// </summary>
	    public DateTime createDate;

	    public override string ToString()
	    {
	        // The sender begins on a new line because its own text starts with indented lines. A
	        // null sender prints an empty line.
	        string output = @"    invitationId: " + invitationId
	                        + @"
    senderPlayerInfo: " + @"
" + this.senderPlayerInfo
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
