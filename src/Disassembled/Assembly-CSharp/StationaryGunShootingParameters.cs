/*
 * Holds one boolean, DoShootingWithStationaryGun, set from an XML attribute or round-tripped by
 * FastSerializer. The constructor reads back the single value that GetObjectData writes.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[System.Serializable]
public class StationaryGunShootingParameters : ISerializable
{
	[XmlAttributeAttribute("DoShootingWithStationaryGun")]
	public bool DoShootingWithStationaryGun;
	
	public StationaryGunShootingParameters()
	{
	}
		
	/// <summary>
	/// Reads exactly one boolean, so any new field needs a matching write and read in the same
	/// position.
	/// </summary>
	public StationaryGunShootingParameters(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.DoShootingWithStationaryGun = reader.ReadBoolean();			
	}		
		
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(this.DoShootingWithStationaryGun);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
