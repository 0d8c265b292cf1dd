/*
 * Names a group by its name and a type string. Several invite, request and attribute classes use
 * the same two values.
 */
namespace zenmetor.Gluon
{
	public class GroupDescriptor
	{
	    public GroupDescriptor(string groupName, string groupType)
	    {
	        this.groupName = groupName;
	        this.groupType = groupType;
	    }

	    public GroupDescriptor() {}

	    public string groupName { get; set; }

	    public string groupType { get; set; }

	    public override string ToString()
	    {
	        // Prints the two fields on separate indented lines. Null fields print as empty.
	        string output = "    groupName: " + groupName
	                        + @"
    groupType: " + groupType;
	        return output;
	    }
	}
}
