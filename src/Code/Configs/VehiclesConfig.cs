/*
 * Holds the vehicle parameter entries and looks them up by vehicle ID. LoadInstance reads the XML
 * config file through Utils.DeserializeObject. The serialization constructor and GetObjectData
 * move the list through a SerializationInfo with FastSerializer's reader and writer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using FastSerializer;
using System.Runtime.Serialization;

[System.Serializable]
public class VehiclesConfig : ISerializable
{
	public List<VehicleParameters> items = new List<VehicleParameters>();

	public VehiclesConfig() {}

	public VehiclesConfig (SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// The items that were read are copied into a new list.
		items = new List<VehicleParameters>(reader.ReadList<VehicleParameters>());
	}

	public bool Contains (string vehicleId)
	{
		// IDs must match exactly, with case counted; gives false when nothing matches.
		return items.FindIndex(v => v.VehicleID == vehicleId) >= 0;
	}
	
	public VehicleParameters GetParametersByVehicleId (string vehicleId)
	{
		// Gives the first matching entry, or the type's default value (null for a class) when none
		// matches.
		return items.Find(v => v.VehicleID == vehicleId);
	}	

	public static VehiclesConfig LoadInstance ()
	{
		return Utils.DeserializeObject<VehiclesConfig>("Assets/Configs/XML/Vehicles.xml");
	}

	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write<VehicleParameters>(items);
		// The data goes into info only after the whole list has been written.
		writer.AddToInfo(info);
	}
}
