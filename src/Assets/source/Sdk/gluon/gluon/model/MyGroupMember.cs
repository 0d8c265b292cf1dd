/*
 * Describes the current player's membership in a group: the player, a role string and a list of
 * permission strings. ToString nests the player's own text.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class MyGroupMember
	{
	    public MyGroupMember(PlayerInfo playerInfo, string role, List<string> permissions) {
	        this.playerInfo = playerInfo;
	        this.role = role;
	        this.permissions = permissions;
	    }

	    public MyGroupMember() { }

	    public PlayerInfo playerInfo { get; set; }

	    public string role { get; set; }

	    public List<string> permissions { get; set; }

	    public override string ToString()
	    {
	        string permissionString = string.Empty;
	        if (permissions != null)
	        {
	            foreach (string per in permissions)
	            {
	                // Permissions are joined with single spaces and a trailing one, so
	                // ["kick","invite"] gives "kick invite ". A null list prints empty.
	                permissionString = permissionString + per + " ";
	            }
	        }

	        // playerInfo starts on a new line because its own text begins with indented field
	        // lines.
	        string output = @"    playerInfo: " + @"
" + this.playerInfo + @"
    role: " + this.role
	                        + @"
    permissions: " + permissionString;
	        return output;
	    }
	}
}
