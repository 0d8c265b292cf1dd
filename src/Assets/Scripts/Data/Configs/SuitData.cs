/*
 * Describes one suit piece offered in the shop: its piece type and outfit, model and icon paths,
 * two attribute type/value pairs, two price/currency pairs, ordering, badge, sale and
 * region-window fields. Values come from XML attributes or from the binary ISerializable pair. In
 * that pair, GetObjectData writes all 30 fields and the constructor reads them back one by one in
 * the identical order. Enum fields and nullable ints travel through WriteObject/ReadObject, and
 * the rest use typed writes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class SuitData : ISerializable
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("nameId")] public string nameId;
	[XmlAttribute("pieceType")] public SuitPieceType pieceType;
	[XmlAttribute("outfitId")] public string outfitId;
	/// <summary>
	/// visible, justOnStart, isSale and isSaleWithTimer are stored as strings, not bools, so
	/// whatever text the XML holds is kept unparsed.
	/// </summary>
	[XmlAttribute("visible")] public string visible;
	[XmlAttribute("modelPath")] public string modelPath;
	[XmlAttribute("iconPath")] public string iconPath;
	/// <summary>
	/// Two fixed attribute slots, each pairing a SuitAttributeType with an int value; GetObjectData
	/// writes both pairs unconditionally.
	/// </summary>
	[XmlAttribute("attributeType1")] public SuitAttributeType attributeType1;
	[XmlAttribute("attributeValue1")] public int attributeValue1;
	[XmlAttribute("attributeType2")] public SuitAttributeType attributeType2;
	[XmlAttribute("attributeValue2")] public int attributeValue2;
	[XmlAttribute("shopClass")] public string shopClass;
	[XmlAttribute("shopGroup")] public string shopGroup;
	[XmlAttribute("price")] public int price;
	[XmlAttribute("currency")] public string currency;
	[XmlAttribute("price2")] public int price2;
	[XmlAttribute("currency2")] public string currency2;
	[XmlAttribute("justOnStart")] public string justOnStart;
	/// <summary>
	/// order, salePrice and saleDiscount are nullable, so a suit can leave them unset instead of
	/// holding zero.
	/// </summary>
	[XmlAttribute("order")] public int? order;
	[XmlAttribute("badgeId")] public string badgeId;
	[XmlAttribute("badgeColor")] public string badgeColor;
	[XmlAttribute("descriptionId")] public string descriptionId;
	[XmlAttribute("isSale")] public string isSale;
	[XmlAttribute("isSaleWithTimer")] public string isSaleWithTimer;
	[XmlAttribute("salePrice")] public int? salePrice;
	[XmlAttribute("saleDiscount")] public int? saleDiscount;
	[XmlAttribute("flagId")] public string flagId;
	[XmlAttribute("firstShowRegion")] public string firstShowRegion;
	[XmlAttribute("lastShowRegion")] public string lastShowRegion;
	[XmlAttribute("indirectPurchaseID")] public string indirectPurchaseID;

	public SuitData(SerializationInfo info, StreamingContext context)
	{
		// Each read must match the write at the same position in GetObjectData: an extra, missing
		// or reordered field shifts every value after it.
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.nameId = reader.ReadString();
		// Enums come back boxed; each one is unboxed to int and then cast, as pieceType,
		// attributeType1 and attributeType2 all do.
		this.pieceType = (SuitPieceType)((int)reader.ReadObject());
		this.outfitId = reader.ReadString();
		this.visible = reader.ReadString();
		this.modelPath = reader.ReadString();
		this.iconPath = reader.ReadString();
		this.attributeType1 = (SuitAttributeType)((int)reader.ReadObject());
		this.attributeValue1 = reader.ReadInt32();
		this.attributeType2 = (SuitAttributeType)((int)reader.ReadObject());
		this.attributeValue2 = reader.ReadInt32();
		this.shopClass = reader.ReadString();
		this.shopGroup = reader.ReadString();
		this.price = reader.ReadInt32();
		this.currency = reader.ReadString();
		this.price2 = reader.ReadInt32();
		this.currency2 = reader.ReadString();
		this.justOnStart = reader.ReadString();
		this.order = (int? )reader.ReadObject();
		this.badgeId = reader.ReadString();
		this.badgeColor = reader.ReadString();
		this.descriptionId = reader.ReadString();
		this.isSale = reader.ReadString();
		this.isSaleWithTimer = reader.ReadString();
		this.salePrice = (int? )reader.ReadObject();
		this.saleDiscount = (int? )reader.ReadObject();
		this.flagId = reader.ReadString();
		this.firstShowRegion = reader.ReadString();
		this.lastShowRegion = reader.ReadString();
		this.indirectPurchaseID = reader.ReadString();
	}

	public SuitData()
	{
	}

	public SuitData Clone()
	{
		// Shallow copy; every field is a string, int, nullable int or enum, so editing the clone
		// leaves the original unchanged.
		return (SuitData)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Writes in the order the serialization constructor reads. For example, a field appended
		// after indirectPurchaseID needs its read appended after the indirectPurchaseID read.
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.nameId);
		writer.WriteObject(this.pieceType);
		writer.Write(this.outfitId);
		writer.Write(this.visible);
		writer.Write(this.modelPath);
		writer.Write(this.iconPath);
		writer.WriteObject(this.attributeType1);
		writer.Write(this.attributeValue1);
		writer.WriteObject(this.attributeType2);
		writer.Write(this.attributeValue2);
		writer.Write(this.shopClass);
		writer.Write(this.shopGroup);
		writer.Write(this.price);
		writer.Write(this.currency);
		writer.Write(this.price2);
		writer.Write(this.currency2);
		writer.Write(this.justOnStart);
		writer.WriteObject(this.order);
		writer.Write(this.badgeId);
		writer.Write(this.badgeColor);
		writer.Write(this.descriptionId);
		writer.Write(this.isSale);
		writer.Write(this.isSaleWithTimer);
		writer.WriteObject(this.salePrice);
		writer.WriteObject(this.saleDiscount);
		writer.Write(this.flagId);
		writer.Write(this.firstShowRegion);
		writer.Write(this.lastShowRegion);
		writer.Write(this.indirectPurchaseID);

		writer.AddToInfo(info);
	}
}
