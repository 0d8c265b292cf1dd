/*
 * Holds a surrender flag and an int limit named for alive surrendering enemies. Both are set from
 * XML attributes or round-tripped by FastSerializer, which writes the boolean first and the int
 * second.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[System.Serializable]
public class SurrendererParameters : ISerializable
{
	[XmlAttributeAttribute("DoSurrendering")]
	public bool DoSurrendering;
	
	[XmlAttributeAttribute("MaxAliveSurrenderingEnemiesToStartSurrenderer")]
	public int MaxAliveSurrenderingEnemiesToStartSurrenderer;
	
	public SurrendererParameters()
	{
	}
		
	/// <summary>
	/// Reads the boolean first and the Int32 second, mirroring GetObjectData; swapping them would
	/// misread both values.
	/// </summary>
	public SurrendererParameters(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.DoSurrendering = reader.ReadBoolean();			
		this.MaxAliveSurrenderingEnemiesToStartSurrenderer = reader.ReadInt32();			
	}		
		
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(this.DoSurrendering);			
		writer.Write(this.MaxAliveSurrenderingEnemiesToStartSurrenderer);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
