/*
 * Describes one buff row: two string identifiers followed by 27 integer stats, each mapped to an
 * XML attribute of the same name. There are two ways to fill it: XmlSerializer sets the public
 * fields by attribute name, while the ISerializable pair streams them through FastSerializer by
 * position. Because the binary form carries no field names, the constructor's read order and
 * GetObjectData's write order must stay identical, and every new field must be added to both.
 * BuffsConfig keeps a list of these rows, and Clone returns an independent copy.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

[Serializable]
public class BuffData : ISerializable
{
	#region Fields

	/// <summary>
	/// BuffID and OwnedEquipmentID are plain strings, and nothing in this class checks that they
	/// are present or unique.
	/// </summary>
	[XmlAttribute("BuffID")]
	public string BuffID;

	[XmlAttribute("OwnedEquipmentID")]
	public string OwnedEquipmentID;

	/// <summary>
	/// XmlSerializer leaves an int field at 0 when its attribute is absent. For example, a row that
	/// sets only DAMAGE_BONUS="5" loads with the other 26 stats at 0.
	/// </summary>
	[XmlAttribute("DAMAGE_BONUS")]
	public int    DAMAGE_BONUS;

	[XmlAttribute("DAMAGE_BONUS_1")]
	public int    DAMAGE_BONUS_1;

	[XmlAttribute("DAMAGE_BONUS_2")]
	public int    DAMAGE_BONUS_2;

	[XmlAttribute("HEALTH_MAX")]
	public int    HEALTH_MAX;

	[XmlAttribute("DAMAGE_REDUCTION")]
	public int    DAMAGE_REDUCTION;

	[XmlAttribute("ENERGY_MAX")]
	public int    ENERGY_MAX;

	[XmlAttribute("ENERGY_REGEN_PERIOD")]
	public int    ENERGY_REGEN_PERIOD;

	[XmlAttribute("RATE_OF_FIRE_BONUS")]
	public int    RATE_OF_FIRE_BONUS;

	[XmlAttribute("SC_BONUS")]
	public int    SC_BONUS;

	[XmlAttribute("HC_BONUS")]
	public int    HC_BONUS;

	[XmlAttribute("GC_BONUS")]
	public int    GC_BONUS;

	[XmlAttribute("GRENADE_DAMAGE")]
	public int    GRENADE_DAMAGE;

	[XmlAttribute("GRENADE_RADIUS")]
	public int    GRENADE_RADIUS;

	[XmlAttribute("HEALTH_REGEN_RATE")]
	public int    HEALTH_REGEN_RATE;

	[XmlAttribute("FLAMETHROWER_IMMOLATION_CHANCE")]
	public int    FLAMETHROWER_IMMOLATION_CHANCE;

	[XmlAttribute("FLAMETHROWER_IMMOLATION_DURATION")]
	public int    FLAMETHROWER_IMMOLATION_DURATION;

	[XmlAttribute("DAMAGE_REDUCTION_RIFLE")]
	public int    DAMAGE_REDUCTION_RIFLE;

	[XmlAttribute("DAMAGE_REDUCTION_MG")]
	public int    DAMAGE_REDUCTION_MG;

	[XmlAttribute("DAMAGE_REDUCTION_TANK")]
	public int    DAMAGE_REDUCTION_TANK;

	[XmlAttribute("DAMAGE_REDUCTION_GRENADE")]
	public int    DAMAGE_REDUCTION_GRENADE;

	[XmlAttribute("BAZOOKA_RADIUS")]
	public int    BAZOOKA_RADIUS;

	[XmlAttribute("BAZOOKA_DAMAGE")]
	public int    BAZOOKA_DAMAGE;

	[XmlAttribute("SMG_ACCURACY")]
	public int    SMG_ACCURACY;

	[XmlAttribute("SMG_RECOIL")]
	public int    SMG_RECOIL;

	[XmlAttribute("RIFLE_ACCURACY")]
	public int    RIFLE_ACCURACY;

	[XmlAttribute("RIFLE_RECOIL")]
	public int    RIFLE_RECOIL;

	/// <summary>
	/// TIMER_BONUS is last on both the read and the write side, so a field appended after it on
	/// both sides leaves every earlier position unchanged.
	/// </summary>
	[XmlAttribute("TIMER_BONUS")]
	public int    TIMER_BONUS;

	#endregion


	#region Constructors And Destructor

	/// <summary>
	/// Reads the two strings first and then the 27 ints with ReadInt32, in exactly the order
	/// GetObjectData writes them. Since every int is read the same way, moving one line still loads
	/// without error but puts values in the wrong fields. For example, swapping only the
	/// SMG_ACCURACY and SMG_RECOIL reads would load a stored accuracy of 10 as the recoil.
	/// </summary>
	public BuffData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		BuffID               = reader.ReadString();
		OwnedEquipmentID     = reader.ReadString();
		DAMAGE_BONUS         = reader.ReadInt32();
		DAMAGE_BONUS_1       = reader.ReadInt32();
		DAMAGE_BONUS_2       = reader.ReadInt32();
		HEALTH_MAX           = reader.ReadInt32();
		DAMAGE_REDUCTION     = reader.ReadInt32();
		ENERGY_MAX           = reader.ReadInt32();
		ENERGY_REGEN_PERIOD  = reader.ReadInt32();
		RATE_OF_FIRE_BONUS   = reader.ReadInt32();
		SC_BONUS             = reader.ReadInt32();
		HC_BONUS             = reader.ReadInt32();
		GC_BONUS             = reader.ReadInt32();
		GRENADE_DAMAGE       = reader.ReadInt32();
		GRENADE_RADIUS       = reader.ReadInt32();
		HEALTH_REGEN_RATE    = reader.ReadInt32();
		FLAMETHROWER_IMMOLATION_CHANCE = reader.ReadInt32();
		FLAMETHROWER_IMMOLATION_DURATION = reader.ReadInt32();
		DAMAGE_REDUCTION_RIFLE = reader.ReadInt32();
		DAMAGE_REDUCTION_MG  = reader.ReadInt32();
		DAMAGE_REDUCTION_TANK = reader.ReadInt32();
		DAMAGE_REDUCTION_GRENADE = reader.ReadInt32();
		BAZOOKA_RADIUS       = reader.ReadInt32();
		BAZOOKA_DAMAGE       = reader.ReadInt32();
		SMG_ACCURACY         = reader.ReadInt32();
		SMG_RECOIL           = reader.ReadInt32();
		RIFLE_ACCURACY       = reader.ReadInt32();
		RIFLE_RECOIL         = reader.ReadInt32();
		TIMER_BONUS          = reader.ReadInt32();
	}


	/// <summary>
	/// XmlSerializer, which reads the XmlAttribute markings, needs this public parameterless
	/// constructor. Fields start at null or 0.
	/// </summary>
	public BuffData()
	{
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// MemberwiseClone makes a shallow copy, but since the only fields are strings and ints, edits
	/// to the copy stay local to it.
	/// </summary>
	public BuffData Clone()
	{
		return (BuffData)this.MemberwiseClone();
	}

	#endregion


	#region ISerializable implementation

	/// <summary>
	/// Writes the same 29 values into the writer in declaration order, then AddToInfo attaches them
	/// to info. A field left out here, or written at a different position from where it is read,
	/// shifts every value after it.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(BuffID);
		writer.Write(OwnedEquipmentID);
		writer.Write(DAMAGE_BONUS);
		writer.Write(DAMAGE_BONUS_1);
		writer.Write(DAMAGE_BONUS_2);
		writer.Write(HEALTH_MAX);
		writer.Write(DAMAGE_REDUCTION);
		writer.Write(ENERGY_MAX);
		writer.Write(ENERGY_REGEN_PERIOD);
		writer.Write(RATE_OF_FIRE_BONUS);
		writer.Write(SC_BONUS);
		writer.Write(HC_BONUS);
		writer.Write(GC_BONUS);
		writer.Write(GRENADE_DAMAGE);
		writer.Write(GRENADE_RADIUS);
		writer.Write(HEALTH_REGEN_RATE);
		writer.Write(FLAMETHROWER_IMMOLATION_CHANCE);
		writer.Write(FLAMETHROWER_IMMOLATION_DURATION);
		writer.Write(DAMAGE_REDUCTION_RIFLE);
		writer.Write(DAMAGE_REDUCTION_MG);
		writer.Write(DAMAGE_REDUCTION_TANK);
		writer.Write(DAMAGE_REDUCTION_GRENADE);
		writer.Write(BAZOOKA_RADIUS);
		writer.Write(BAZOOKA_DAMAGE);
		writer.Write(SMG_ACCURACY);
		writer.Write(SMG_RECOIL);
		writer.Write(RIFLE_ACCURACY);
		writer.Write(RIFLE_RECOIL);
		writer.Write(TIMER_BONUS);

		writer.AddToInfo(info);
	}

	#endregion
}
