/*
 * Seasonal content timing entry with snow, song and armor-override settings. It can be filled
 * either by XmlSerializer through its attributes or by Load from an info node.
 */
using System.Xml;
using System.Xml.Serialization;

[XmlType("content")]
public class SeasonalContentInfo : BaseTimingInfo
{
    [XmlElement("info")]
    public SeasonalContentData data = new SeasonalContentData();

    public SeasonalContentInfo()
    {
    }

    public override void Load(XmlNode lNode)
    {
        base.Load(lNode);
        XmlNode node = lNode.SelectSingleNode("info");
        // Without an info node, data keeps its defaults: snow stays false, and song and
        // armorOverrideID stay empty.
        if (node != null)
        {
            this.data.snow = XmlHelper.GetBoolAttribute(node, "snow");
            this.data.song = XmlHelper.GetStringAttribute(node, "song");
            this.data.armorOverrideID = XmlHelper.GetStringAttribute(node, "armorOverrideId");
        }
    }

    public class SeasonalContentData
    {
        [XmlAttribute("snow")]
        public bool snow;
        [XmlAttribute("song")]
        public string song = string.Empty;
        [XmlAttribute("armorOverrideId")]
        public string armorOverrideID = string.Empty;

        public SeasonalContentData()
        {
        }
    }
}
