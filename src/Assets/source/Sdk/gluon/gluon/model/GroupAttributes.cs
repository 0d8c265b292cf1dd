/*
 * Pairs a group descriptor with that group's attribute list. ToString prints the group, then each
 * attribute on its own line.
 */
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class GroupAttributes
	{
	    public GroupAttributes(GroupDescriptor group, List<GroupAttribute> attributes)
	    {
	        this.group = group;
	        this.attributes = attributes;
	    }

	    public GroupAttributes() {}

	    public GroupDescriptor group { get; set; }

	    public List<GroupAttribute> attributes { get; set; }

	    public override string ToString()
	    {
	        string attributeString = string.Empty;
	        if (attributes != null)
	        {
	            foreach (GroupAttribute attrib in attributes)
	            {
	                // Every attribute is followed by a line break, so entries stay apart. A null
	                // list prints no entries.
	                attributeString = attributeString + attrib + @"
";
	            }
	        }

	        // A null group prints as an empty line under the group label rather than failing.
	        string output = @"   group: " + @"
" + group + @"
   attributes: " + @"
" + attributeString;
	        return output;
	    }
	}
}
