/*
 * Holds one mystery box shop entry read from XML attributes: identifiers, shop placement, an
 * image, an integer price with a currency string, a display order, region bounds, an indirect
 * purchase id and badge data. GetObjectData writes the fourteen fields in a fixed order, and the
 * serialization constructor reads them back in that order.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class MysteryBoxData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("shopClass")]
	public string shopClass;

	[XmlAttribute("shopGroup")]
	public string shopGroup;

	[XmlAttribute("image")]
	public string image;

	/// <summary>
	/// An int here, unlike the float defaultPrice in IAPData. It is read with ReadInt32 to match
	/// writer.Write(price).
	/// </summary>
	[XmlAttribute("price")]
	public int price;

	[XmlAttribute("currency")]
	public string currency;

	/// <summary>
	/// Nullable, so an entry with no order stays distinct from order 0. It is therefore written
	/// with WriteObject and read with ReadObject.
	/// </summary>
	[XmlAttribute("order")]
	public int? order;

	[XmlAttribute("visible")]
	public string visible;

	[XmlAttribute("firstShowRegion")]
	public string firstShowRegion;

	[XmlAttribute("lastShowRegion")]
	public string lastShowRegion;

	[XmlAttribute("indirectPurchaseID")]
	public string indirectPurchaseID;

	[XmlAttribute("badgeId")]
	public string badgeId;

	[XmlAttribute("badgeColor")]
	public string badgeColor;

	//Constructor----------------------------------------------------------
	public MysteryBoxData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);

		id = reader.ReadString();
		nameId = reader.ReadString();
		shopClass = reader.ReadString();
		shopGroup = reader.ReadString();
		image = reader.ReadString();
		price = reader.ReadInt32();
		currency = reader.ReadString();
		// The int? cast keeps a stored null as null instead of turning it into 0.
		order = (int?)reader.ReadObject();
		visible = reader.ReadString();
		firstShowRegion = reader.ReadString();
		lastShowRegion = reader.ReadString();
		indirectPurchaseID = reader.ReadString();
		badgeId = reader.ReadString();
		badgeColor = reader.ReadString();
	}

	public MysteryBoxData()
	{
	}

	//Methods--------------------------------------------------------------
	public MysteryBoxData Clone()
	{
		// All fields are strings, an int or a nullable int, so the shallow copy is independent of
		// the original.
		return (MysteryBoxData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(nameId);
		writer.Write(shopClass);
		writer.Write(shopGroup);
		writer.Write(image);
		writer.Write(price);
		writer.Write(currency);
		writer.WriteObject(order);
		writer.Write(visible);
		writer.Write(firstShowRegion);
		writer.Write(lastShowRegion);
		writer.Write(indirectPurchaseID);
		writer.Write(badgeId);
		writer.Write(badgeColor);
		writer.AddToInfo(info);
	}
}
