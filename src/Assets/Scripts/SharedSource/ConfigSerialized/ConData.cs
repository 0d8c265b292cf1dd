/*
 * Describes one consumable shop row: string ids and display data, an int price and count, and
 * eight optional numeric stats typed as nullable. Fields map to same-named XML attributes for
 * XmlSerializer and are also streamed through FastSerializer. Plain strings and ints go through
 * Write, ReadString and ReadInt32, while the nullable fields go through WriteObject and
 * ReadObject, so an absent value can be passed along as null. ConsumablesConfig holds a list of
 * these rows.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

[Serializable]
public class ConData : ISerializable
{
	#region Fields

	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("descriptionId")]
	public string descriptionId;

	[XmlAttribute("shopClass")]
	public string shopClass;

	[XmlAttribute("shopGroup")]
	public string shopGroup;

	[XmlAttribute("shopModel")]
	public string shopModel;

	[XmlAttribute("consumable")]
	public string consumable;

	[XmlAttribute("price")]
	public int    price;

	[XmlAttribute("currency")]
	public string currency;

	[XmlAttribute("count")]
	public int    count;

	/// <summary>
	/// The fields from seconds through order may be null. Reading .Value on one left null throws
	/// InvalidOperationException, so check HasValue first.
	/// </summary>
	[XmlAttribute("seconds")]
	public float? seconds;

	[XmlAttribute("damage")]
	public float? damage;

	[XmlAttribute("grenadeDamage")]
	public float? grenadeDamage;

	[XmlAttribute("grenadeDamageRadius")]
	public float? grenadeDamageRadius;

	[XmlAttribute("grenadeTankDamage")]
	public float? grenadeTankDamage;

	[XmlAttribute("grenadeTankDamageRadius")]
	public float? grenadeTankDamageRadius;

	[XmlAttribute("restoreHealthAmount")]
	public float? restoreHealthAmount;

	[XmlAttribute("order")]
	public int?   order;

	[XmlAttribute("badgeId")]
	public string badgeId;

	[XmlAttribute("badgeColor")]
	public string badgeColor;

	[XmlAttribute("visible")]
	public string visible;

	[XmlAttribute("shopIconPath")]
	public string shopIconPath;

	[XmlAttribute("firstShowRegion")]
	public string firstShowRegion;

	[XmlAttribute("lastShowRegion")]
	public string lastShowRegion;

	[XmlAttribute("indirectPurchaseID")]
	public string indirectPurchaseID;

	#endregion


	#region Constructors And Destructor

	/// <summary>
	/// The read order is seven strings, then price, currency and count, then the eight nullable
	/// values, then seven more strings. It must match GetObjectData position by position.
	/// </summary>
	public ConData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		id                 = reader.ReadString();
		nameId             = reader.ReadString();
		descriptionId      = reader.ReadString();
		shopClass          = reader.ReadString();
		shopGroup          = reader.ReadString();
		shopModel          = reader.ReadString();
		consumable         = reader.ReadString();
		price              = reader.ReadInt32();
		currency           = reader.ReadString();
		count              = reader.ReadInt32();
		// The cast unboxes ReadObject's result. Null gives a null float?, a boxed float gives its
		// value, and a boxed value of another type, such as a double, throws InvalidCastException.
		seconds            = (float?)reader.ReadObject();
		damage             = (float?)reader.ReadObject();
		grenadeDamage      = (float?)reader.ReadObject();
		grenadeDamageRadius = (float?)reader.ReadObject();
		grenadeTankDamage  = (float?)reader.ReadObject();
		grenadeTankDamageRadius = (float?)reader.ReadObject();
		restoreHealthAmount = (float?)reader.ReadObject();
		// order is the only nullable int, so ReadObject must hand back a boxed int at this
		// position, not a float.
		order              = (int?)reader.ReadObject();
		badgeId            = reader.ReadString();
		badgeColor         = reader.ReadString();
		visible            = reader.ReadString();
		shopIconPath       = reader.ReadString();
		firstShowRegion    = reader.ReadString();
		lastShowRegion     = reader.ReadString();
		indirectPurchaseID = reader.ReadString();
	}


	public ConData()
	{
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// MemberwiseClone copies every field. The nullable fields are value types and the strings are
	/// immutable, so the copy can be changed freely.
	/// </summary>
	public ConData Clone()
	{
		return (ConData)this.MemberwiseClone();
	}

	#endregion


	#region ISerializable implementation

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(id);
		writer.Write(nameId);
		writer.Write(descriptionId);
		writer.Write(shopClass);
		writer.Write(shopGroup);
		writer.Write(shopModel);
		writer.Write(consumable);
		writer.Write(price);
		writer.Write(currency);
		writer.Write(count);
		// Each nullable value is passed boxed, null included, rather than being forced to a plain
		// number. They go at the same positions where the constructor reads them back with
		// ReadObject.
		writer.WriteObject(seconds);
		writer.WriteObject(damage);
		writer.WriteObject(grenadeDamage);
		writer.WriteObject(grenadeDamageRadius);
		writer.WriteObject(grenadeTankDamage);
		writer.WriteObject(grenadeTankDamageRadius);
		writer.WriteObject(restoreHealthAmount);
		writer.WriteObject(order);
		writer.Write(badgeId);
		writer.Write(badgeColor);
		writer.Write(visible);
		writer.Write(shopIconPath);
		writer.Write(firstShowRegion);
		writer.Write(lastShowRegion);
		writer.Write(indirectPurchaseID);

		writer.AddToInfo(info);
	}

	#endregion
}
