/*
 * Name and value pair of strings attached to escrow items; ToString prints each on its own line.
 */
namespace zenmetor.Gluon
{
	public class EscrowAttribute
	{
	    public EscrowAttribute(string name, string value)
	    {
	        this.name = name;
	        this.value = value;
	    }

	    public EscrowAttribute() {}

	    public string name { get; set; }

	    public string value { get; set; }

	    public override string ToString()
	    {
	        string output = "    name: " + name
	                        + @"
    value: " + value;
	        return output;
	    }
	}
}
