/*
 * Configuration for one VIP event, read from XML attributes or through a custom ISerializable path
 * that streams every field with FastSerializer in a fixed order.
 */
using System;
using System.Xml.Serialization;



[Serializable]
public class VIPEventConf : System.Runtime.Serialization.ISerializable
{
	[XmlAttribute("id")]
	public string id;
	
	[XmlAttribute("eventType")]
	public string eventType;

	[XmlAttribute("startDate")]
	public DateTime startDate;

	[XmlAttribute("durationHours")]
	public int durationHours;

	[XmlAttribute("availableAfter")]
	public string availableAfter;

	[XmlAttribute("afterMission")]
	public bool afterMission;

	[XmlAttribute("priority")]
	public int priority;

	[XmlAttribute("tiersSetID")]
	public string tiersSetID;


	/// <summary>
	/// Fields are read in exactly the order GetObjectData writes them. Any field that is added or
	/// moved must change in both methods together, or later values shift into the wrong fields.
	/// </summary>
	public VIPEventConf (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );
		
        id = reader.ReadString();
        eventType = reader.ReadString();
        startDate = reader.ReadDateTime();
        durationHours = reader.ReadInt32();
        availableAfter = reader.ReadString();
        afterMission = reader.ReadBoolean();
        priority = reader.ReadInt32();
        tiersSetID = reader.ReadString();
    }

	public VIPEventConf()
    {
    }

    /// <summary>
    /// Shallow copy; every field is a string or a value type, so the copy shares nothing that can
    /// change under it.
    /// </summary>
    public VIPEventConf Clone()
    {
		return (VIPEventConf)this.MemberwiseClone();
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

        writer.Write( id );
        writer.Write( eventType );
        writer.Write( startDate );
        writer.Write( durationHours );
        writer.Write( availableAfter );
        writer.Write( afterMission );
        writer.Write( priority );
        writer.Write( tiersSetID );

        // Must follow all the Write calls so that info receives every field.
        writer.AddToInfo( info );
    }
}
