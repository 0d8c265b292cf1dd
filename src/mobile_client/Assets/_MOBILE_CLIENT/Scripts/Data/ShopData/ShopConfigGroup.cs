using System.Collections.Generic;
using System.Xml.Serialization;

public class ShopConfigGroup
{
	public class Reference
	{
		[XmlAttribute("id")]
		public string id;

		[XmlAttribute("visible")]
		public bool? visible;

		[XmlIgnore]
		public ShopConfigItem item;
	}

	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("color")]
	public string color = "FFFFFF";

	[XmlAttribute("visible")]
	public bool? visible;

	[XmlAttribute("unlockRegion")]
	public int? unlockRegion;

	[XmlArray("groups")]
	[XmlArrayItem("group")]
	public List<ShopConfigGroup> groups;

	[XmlArray("items")]
	[XmlArrayItem("item")]
	public List<Reference> rawItemRefs;

	public IEnumerable<Reference> itemRefs
	{
		get
		{
			if (rawItemRefs == null)
			{
				yield break;
			}
			foreach (Reference reference in rawItemRefs)
			{
				if (reference.item != null)
				{
					yield return reference;
				}
			}
		}
	}

	public void AddItem(ShopConfigItem item)
	{
		if (rawItemRefs == null)
		{
			rawItemRefs = new List<Reference>();
		}
		Reference reference = rawItemRefs.Find(r => r.id == item.id);
		if (reference == null)
		{
			reference = new Reference { id = item.id };
			rawItemRefs.Add(reference);
		}
		reference.item = item;
	}
}
