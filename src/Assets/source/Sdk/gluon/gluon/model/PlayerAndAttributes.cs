/*
 * Pairs a player with a list of attributes. ToString prints the player, then each attribute on its
 * own line.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class PlayerAndAttributes
	{
	    /// <summary>
	    /// Only this constructor creates an empty attribute list. The parameterless one leaves it
	    /// null, which ToString handles by printing no entries.
	    /// </summary>
	    public PlayerAndAttributes(PlayerInfo playerInfo)
	    {
	        this.playerInfo = playerInfo;
	        this.attributes = new List<PlayerAttribute>();
	    }

	    public PlayerAndAttributes() {}

	    public PlayerInfo playerInfo { get; set; }

	    public List<PlayerAttribute> attributes { get; set; }

	    public override string ToString()
	    {
	        string attributeString = string.Empty;
	        if (attributes != null)
	        {
	            foreach (PlayerAttribute attrib in attributes)
	            {
	                attributeString = attributeString + attrib + @"
";
	            }
	        }

	        string output = "   playerInfo: " + @"
" + playerInfo + @"
   attributes: " + @"
" + attributeString;
	        return output;
	    }
	}
}
