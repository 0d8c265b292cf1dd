/*
 * Holds one boolean, DoVehicleSit, set from an XML attribute or round-tripped by FastSerializer as
 * a single value.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[System.Serializable]
public class VehicleSitingParameters : ISerializable
{
	[XmlAttributeAttribute("DoVehicleSit")]
	public bool DoVehicleSit;
	
	public VehicleSitingParameters()
	{
	}
		
	/// <summary>
	/// Reads back the one boolean that GetObjectData writes.
	/// </summary>
	public VehicleSitingParameters(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.DoVehicleSit = reader.ReadBoolean();			
	}		
		
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(this.DoVehicleSit);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
