using System;
using System.Globalization;
using System.Xml;

// Something the game shows for a while: from start to end (UTC, "yyyy-MM-dd HH:mm"), read from its XML node.
public abstract class BaseTimingInfo
{
	public string id = string.Empty;
	public DateTime startDate = DateTime.MinValue;
	public DateTime endDate = DateTime.MaxValue;

	public virtual void Load(XmlNode lNode)
	{
		id = XmlHelper.GetStringAttribute(lNode, "id");
		startDate = ReadDate(lNode, "start", DateTime.MinValue);
		endDate = ReadDate(lNode, "end", DateTime.MaxValue);
	}

	public bool IsActive(DateTime utcNow)
	{
		return startDate <= utcNow && utcNow < endDate;
	}

	private static DateTime ReadDate(XmlNode node, string name, DateTime defaultValue)
	{
		string text = XmlHelper.GetStringAttribute(node, name);
		DateTime date;
		if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date))
		{
			return date;
		}
		return defaultValue;
	}
}
