using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Typed attribute values of XML nodes, with a default for a missing or unreadable one.
/// </summary>
public static class XmlHelper
{
	/// <summary>
	/// The attribute's text; null if node has no such attribute.
	/// </summary>
	public static string GetStringAttribute(XmlNode node, string name)
	{
		XmlAttribute attribute = node != null && node.Attributes != null ? node.Attributes[name] : null;
		return attribute != null ? attribute.Value : null;
	}

	public static int GetIntAttribute(XmlNode node, string name, int defaultValue)
	{
		int value;
		string text = GetStringAttribute(node, name);
		return text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static float GetFloatAttribute(XmlNode node, string name, float defaultValue)
	{
		float value;
		string text = GetStringAttribute(node, name);
		return text != null && float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// True for "true", "yes" or "1" (case ignored); false otherwise or when missing.
	/// </summary>
	public static bool GetBoolAttribute(XmlNode node, string name)
	{
		string text = GetStringAttribute(node, name);
		if (text == null)
		{
			return false;
		}
		text = text.Trim();
		return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
	}
}
