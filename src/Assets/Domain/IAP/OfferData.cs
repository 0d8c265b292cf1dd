using System.Xml.Serialization;

// A discount on a shop item that the game offers after a mission or as a timed pack: REGULAR stays until bought,
// LIMITED lasts time seconds from when it is first shown, ONETIME is shown once.
public class OfferData
{
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("itemId")]
	public string itemId;

	[XmlAttribute("offerType")]
	public OfferType offerType;

	[XmlAttribute("discount")]
	public int discount;

	[XmlAttribute("time")]
	public int time;

	[XmlAttribute("enabled")]
	public int enabled = 1;

	[XmlAttribute("missionId")]
	public string missionId;

	[XmlAttribute("missionCondition")]
	public MissionCondition missionCondition = MissionCondition.ALWAYS;
}
