/*
 * Holds one named period of tuning values read from XML attributes: a duration, integer ticket
 * counts, minimum intervals, and damage and HP multipliers, some of them specific to vehicles.
 * GetObjectData writes all of them in a fixed order, and the serialization constructor reads them
 * back in that same order. Every field is a string or a non-nullable number, so each value is read
 * with a typed ReadString, ReadInt32 or ReadSingle call and none uses the object form.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class HivemindPeriod : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("name")]
	public string name;

	[XmlAttribute("Name2")]
	public string Name2;

	/// <summary>
	/// No range is enforced in this class. A zero or negative value is stored and serialized
	/// exactly as given.
	/// </summary>
	[XmlAttribute("Duration")]
	public float Duration;

	[XmlAttribute("ShootingTickets")]
	public int ShootingTickets;

	[XmlAttribute("AdvancementTickets")]
	public int AdvancementTickets;

	[XmlAttribute("ChargeTickets")]
	public int ChargeTickets;

	/// <summary>
	/// Kept only as data beside ChargeTickets. Nothing here checks that the interval is positive or
	/// relates it to the ticket count.
	/// </summary>
	[XmlAttribute("MinChargeInterval")]
	public float MinChargeInterval;

	[XmlAttribute("GrenadeTickets")]
	public int GrenadeTickets;

	[XmlAttribute("MinGrenadeInterval")]
	public float MinGrenadeInterval;

	[XmlAttribute("GrenadeInactivityTimerRequired")]
	public float GrenadeInactivityTimerRequired;

	[XmlAttribute("DamageMultiplier")]
	public float DamageMultiplier;

	[XmlAttribute("HPMultiplier")]
	public float HPMultiplier;

	[XmlAttribute("TankGunDamageMultiplierVehicles")]
	public float TankGunDamageMultiplierVehicles;

	[XmlAttribute("MachineGunDamageMultiplierVehicles")]
	public float MachineGunDamageMultiplierVehicles;

	[XmlAttribute("HPMultiplierVehicles")]
	public float HPMultiplierVehicles;

	[XmlAttribute("StationaryGunTickets")]
	public int StationaryGunTickets;

	[XmlAttribute("SitIntoVehicleTickets")]
	public int SitIntoVehicleTickets;

	[XmlAttribute("TankShotGunTickets")]
	public int TankShotGunTickets;

	[XmlAttribute("MinTankShotGunInterval")]
	public float MinTankShotGunInterval;

	[XmlAttribute("TankShotMachinegunTickets")]
	public int TankShotMachinegunTickets;

	[XmlAttribute("MinTankShotMachinegunInterval")]
	public float MinTankShotMachinegunInterval;

	//Constructor----------------------------------------------------------
	public HivemindPeriod(SerializationInfo info, StreamingContext context)
	{
		// Values come back by position, not by name, so this list of reads must match the writes
		// in GetObjectData field for field.
		SerializationReader reader = SerializationReader.GetReader(info);

		name = reader.ReadString();
		Name2 = reader.ReadString();
		// ReadSingle matches the float written by writer.Write(Duration). Reading it with
		// ReadInt32 would misalign every field that follows.
		Duration = reader.ReadSingle();
		ShootingTickets = reader.ReadInt32();
		AdvancementTickets = reader.ReadInt32();
		ChargeTickets = reader.ReadInt32();
		MinChargeInterval = reader.ReadSingle();
		GrenadeTickets = reader.ReadInt32();
		MinGrenadeInterval = reader.ReadSingle();
		GrenadeInactivityTimerRequired = reader.ReadSingle();
		DamageMultiplier = reader.ReadSingle();
		HPMultiplier = reader.ReadSingle();
		TankGunDamageMultiplierVehicles = reader.ReadSingle();
		MachineGunDamageMultiplierVehicles = reader.ReadSingle();
		HPMultiplierVehicles = reader.ReadSingle();
		StationaryGunTickets = reader.ReadInt32();
		SitIntoVehicleTickets = reader.ReadInt32();
		TankShotGunTickets = reader.ReadInt32();
		MinTankShotGunInterval = reader.ReadSingle();
		TankShotMachinegunTickets = reader.ReadInt32();
		MinTankShotMachinegunInterval = reader.ReadSingle();
	}

	public HivemindPeriod()
	{
	}

	//Methods--------------------------------------------------------------
	public HivemindPeriod Clone()
	{
		// All fields are strings or value types, and strings are immutable, so changing a field on
		// the clone never affects the original.
		return (HivemindPeriod)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(name);
		writer.Write(Name2);
		writer.Write(Duration);
		writer.Write(ShootingTickets);
		writer.Write(AdvancementTickets);
		writer.Write(ChargeTickets);
		writer.Write(MinChargeInterval);
		writer.Write(GrenadeTickets);
		writer.Write(MinGrenadeInterval);
		writer.Write(GrenadeInactivityTimerRequired);
		writer.Write(DamageMultiplier);
		writer.Write(HPMultiplier);
		writer.Write(TankGunDamageMultiplierVehicles);
		writer.Write(MachineGunDamageMultiplierVehicles);
		writer.Write(HPMultiplierVehicles);
		writer.Write(StationaryGunTickets);
		writer.Write(SitIntoVehicleTickets);
		writer.Write(TankShotGunTickets);
		writer.Write(MinTankShotGunInterval);
		writer.Write(TankShotMachinegunTickets);
		writer.Write(MinTankShotMachinegunInterval);
		// Runs after the last write so that info holds the full sequence of fields.
		writer.AddToInfo(info);
	}
}
