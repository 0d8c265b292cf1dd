/*
 * Plain data holder for a group invitation this player sent: the invitation id, the recipient, the
 * group's name and type, and the creation time. ToString nests the recipient's text.
 */
using System;
namespace zenmetor.Gluon
{
	public class SentGroupInvite
	{
	    public SentGroupInvite(string invitationId, PlayerInfo recipientPlayerInfo, string groupName, string groupType, DateTime createDate) {
	        this.invitationId = invitationId;
	        this.recipientPlayerInfo = recipientPlayerInfo;
	        this.groupName = groupName;
	        this.groupType = groupType;
	        this.createDate = createDate;
	    }

	    /// <summary>
	    /// Leaves createDate at DateTime.MinValue and every reference null until the setters fill
	    /// them.
	    /// </summary>
	    public SentGroupInvite() { }

	    public string invitationId { get; set; }

	    public PlayerInfo recipientPlayerInfo { get; set; }

	    public string groupName { get; set; }

	    public string groupType { get; set; }

	    public DateTime createDate { get; set; }

	    public override string ToString()
	    {
	        // The recipient begins on a new line, and a null recipient prints as an empty line.
	        string output = @"    invitationId: " + invitationId
	                        + @"
    recipientPlayerInfo: " + @"
" + recipientPlayerInfo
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
