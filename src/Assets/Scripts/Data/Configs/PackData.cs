/*
 * Holds one shop pack entry: ids, display and badge keys, two price/currency pairs, ordering and a
 * region window. Its public fields are filled either from XML attributes or, through the
 * ISerializable pair, from the binary reader. GetObjectData writes the fields in a fixed sequence,
 * and the serialization constructor reads them back in that same sequence.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class PackData : ISerializable
{
	/// <summary>
	/// Each XmlAttribute name gives the XML attribute that XmlSerializer maps onto the field, so it
	/// has to match the attribute spelling in the data.
	/// </summary>
	[XmlAttribute("id")] public string id;
	[XmlAttribute("nameId")] public string nameId;
	[XmlAttribute("shopClass")] public string shopClass;
	[XmlAttribute("shopGroup")] public string shopGroup;
	[XmlAttribute("image")] public string image;
	[XmlAttribute("price")] public int price;
	[XmlAttribute("currency")] public string currency;
	[XmlAttribute("price2")] public int price2;
	[XmlAttribute("currency2")] public string currency2;
	[XmlAttribute("justOnStart")] public string justOnStart;
	/// <summary>
	/// order, totalPrice and TOOrder are nullable, so they go through WriteObject/ReadObject
	/// instead of the typed Int32 calls; the cast back to int? accepts either a boxed int or null.
	/// </summary>
	[XmlAttribute("order")] public int? order;
	[XmlAttribute("badgeId")] public string badgeId;
	[XmlAttribute("badgeColor")] public string badgeColor;
	[XmlAttribute("descriptionId")] public string descriptionId;
	[XmlAttribute("visible")] public string visible;
	[XmlAttribute("totalPrice")] public int? totalPrice;
	[XmlAttribute("TOOrder")] public int? TOOrder;
	[XmlAttribute("firstShowRegion")] public string firstShowRegion;
	[XmlAttribute("lastShowRegion")] public string lastShowRegion;

	public PackData(SerializationInfo info, StreamingContext context)
	{
		// Each read must line up with the matching write in GetObjectData: an extra, missing or
		// reordered field shifts every value after it.
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.nameId = reader.ReadString();
		this.shopClass = reader.ReadString();
		this.shopGroup = reader.ReadString();
		this.image = reader.ReadString();
		this.price = reader.ReadInt32();
		this.currency = reader.ReadString();
		this.price2 = reader.ReadInt32();
		this.currency2 = reader.ReadString();
		this.justOnStart = reader.ReadString();
		this.order = (int? )reader.ReadObject();
		this.badgeId = reader.ReadString();
		this.badgeColor = reader.ReadString();
		this.descriptionId = reader.ReadString();
		this.visible = reader.ReadString();
		this.totalPrice = (int?)reader.ReadObject();
		this.TOOrder = (int?)reader.ReadObject();
		this.firstShowRegion = reader.ReadString();
		this.lastShowRegion = reader.ReadString();
	}

	public PackData()
	{
	}

	public PackData Clone()
	{
		// Shallow copy, but every field is a string, int or nullable int, so changing the clone's
		// fields leaves the original as it was.
		return (PackData)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.nameId);
		writer.Write(this.shopClass);
		writer.Write(this.shopGroup);
		writer.Write(this.image);
		writer.Write(this.price);
		writer.Write(this.currency);
		writer.Write(this.price2);
		writer.Write(this.currency2);
		writer.Write(this.justOnStart);
		writer.WriteObject(this.order);
		writer.Write(this.badgeId);
		writer.Write(this.badgeColor);
		writer.Write(this.descriptionId);
		writer.Write(this.visible);
		writer.WriteObject(this.totalPrice);
		writer.WriteObject(this.TOOrder);
		writer.Write(this.firstShowRegion);
		writer.Write(this.lastShowRegion);

		// Comes after the last field write, and the constructor takes its reader from the same
		// kind of info object.
		writer.AddToInfo(info);
	}
}
