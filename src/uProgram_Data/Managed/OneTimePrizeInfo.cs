/*
 * Timing info for a one-time prize. Load reads the base timing data first, then the prize fields
 * from attributes of the info child node.
 */
using System.Xml;

public class OneTimePrizeInfo : BaseTimingInfo
{
    public int anniversary;
    /// <summary>
    /// Load does not set currentYear, so it stays 0 unless other code assigns it.
    /// </summary>
    public int currentYear;
    public string eventId = string.Empty;
    public string occaisionId = string.Empty;
    /// <summary>
    /// Default of 1 matches the fallback Load uses when countReward is absent.
    /// </summary>
    public int countReward = 1;
    public string currency = string.Empty;
    public string iconId = string.Empty;
    public string prefab = string.Empty;
    public string weaponId = string.Empty;

    public OneTimePrizeInfo()
    {
    }

    public override void Load(XmlNode lNode)
    {
        base.Load(lNode);
        // Every field below comes from this info node; the int reads fall back to 0 for
        // anniversary and 1 for countReward.
        XmlNode node = lNode.SelectSingleNode("info");
        this.eventId = XmlHelper.GetStringAttribute(node, "eventId");
        this.anniversary = XmlHelper.GetIntAttribute(node, "anniversary", 0);
        this.occaisionId = XmlHelper.GetStringAttribute(node, "occaisionId");
        this.countReward = XmlHelper.GetIntAttribute(node, "countReward", 1);
        this.currency = XmlHelper.GetStringAttribute(node, "currency");
        this.iconId = XmlHelper.GetStringAttribute(node, "iconId");
        this.prefab = XmlHelper.GetStringAttribute(node, "prefab");
        this.weaponId = XmlHelper.GetStringAttribute(node, "weaponId");
    }
}
