/*
 * Name and value pair for groups, where the value may be any object and not only a string.
 */
namespace zenmetor.Gluon
{
	public class GroupAttribute
	{
	    public GroupAttribute(string name, object value)
	    {
	        this.name = name;
	        this.value = value;
	    }

	    public GroupAttribute() {}

	    public string name { get; set; }

	    public object value { get; set; }

	    public override string ToString()
	    {
	        // The value prints through its own ToString, and a null value prints as nothing.
	        string output = "    name: " + name
	                        + @"
    value: " + value;
	        return output;
	    }
	}
}
