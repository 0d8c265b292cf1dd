/*
 * Plain data holder for a tagged byte blob with an owner, an id, an expiry and a start and end
 * date. ToString reports the size of the blob instead of its bytes.
 */
using System;
using System.Collections.Generic;

namespace zenmetor.Gluon
{
	public class Document
	{
	    /// <summary>
	    /// Sets nothing, so the three dates start at DateTime.MinValue and the references start at
	    /// null until assigned.
	    /// </summary>
	    public Document()
	    {
	    }

	    public DocumentOwnerType ownerType { get; set; }

	    public string ownerId { get; set; }

	    public string id { get; set; }

	    public List<string> tags { get; set; }

	    public byte[] data { get; set; }

	    public DateTime expires { get; set; }

	    public DateTime startDate { get; set; }

	    public DateTime endDate { get; set; }

	    public override string ToString()
	    {
	        string tagString = string.Empty;
	        if (tags != null)
	        {
	            foreach (string tag in tags)
	            {
	                // Each tag is followed by two spaces, so ["x","y"] gives "x  y  ".
	                tagString = tagString + tag + "  ";
	            }
	        }

	        // Null data reports 0 bytes instead of failing.
	        string output = @"    Total bytes: " + (data != null ? data.Length : 0)
	                        + @"
    ownerType: " + ownerType
	                        + @"
    ownerId: " + ownerId
	                        + @"
    id: " + id
	                        + @"
    tags: " + tagString
	                        + @"
    expires: " + expires
	                        + @"
    startDate: " + startDate
	                        + @"
    endDate: " + endDate;
	        return output;
	    }
	}
}
