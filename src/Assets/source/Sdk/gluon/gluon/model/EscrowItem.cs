/*
 * Describes one escrow item by id, int weight, type, count, expiry and a list of name/value
 * attributes. ToString nests each attribute's own text below the item fields.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class EscrowItem
	{
	    /// <summary>
	    /// Stores the attributes list by reference, so later changes to the caller's list show up
	    /// here.
	    /// </summary>
	    public EscrowItem(string id, int weight, string type, int count, DateTime expirationDate, List<EscrowAttribute> attributes)
	    {
	        this.id = id;
	        this.weight = weight;
	        this.type = type;
	        this.count = count;
	        this.expirationDate = expirationDate;
	        this.attributes = attributes;
	    }

	    /// <summary>
	    /// Uses local DateTime.Now, so the default date has DateTimeKind.Local. The other
	    /// constructor keeps whatever date the caller passes.
	    /// </summary>
	    public EscrowItem() {
	        expirationDate = DateTime.Now.AddYears(1000); //sets it so expirationDate is very far in the future by default.
	    }

	    public string id { get; set; }

	    public int weight { get; set; }

	    public string type { get; set; }

	    public int count { get; set; }

	    public DateTime expirationDate { get; set; }

	    public List<EscrowAttribute> attributes { get; set; }

	    public override string ToString()
	    {
	        string attributesString = string.Empty;
	        if (attributes != null)
	        {
	            foreach (EscrowAttribute attribute in attributes)
	            {
	                // Each attribute adds its two-line text plus one space, so the next
	                // attribute's name starts on the same line as the previous value.
	                attributesString = attributesString + attribute + " ";
	            }
	        }

	        string output = "    id: " + id
	                        + @"
    weight: " + weight
	                        + @"
    type: " + type
	                        + @"
    count: " + count
	                        + @"
    expirationDate: " + expirationDate
	                        + @"
    attributes: " + @"
" + attributesString;

	        return output;
	    }
	}
}
