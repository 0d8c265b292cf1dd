/*
 * One VIP event tier record holding id, tiersSetID, goal and level. It is mapped to XML attributes
 * and also streamed field by field through FastSerializer.
 */
using System;
using System.Xml.Serialization;



[Serializable]
public class VIPEventTierConf : System.Runtime.Serialization.ISerializable
{
	[XmlAttribute("id")]
	public string id;
	
	[XmlAttribute("tiersSetID")]
	public string tiersSetID;

	[XmlAttribute("goal")]
	public int goal;

	[XmlAttribute("level")]
	public int level;


	/// <summary>
	/// The read order of id, tiersSetID, goal and level mirrors GetObjectData; the two must change
	/// together.
	/// </summary>
	public VIPEventTierConf (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader( info );
		
        id = reader.ReadString();
        tiersSetID = reader.ReadString();
        goal = reader.ReadInt32();
        level = reader.ReadInt32();
    }

	public VIPEventTierConf()
    {
    }

    /// <summary>
    /// Shallow copy; all fields are strings or ints, so nothing mutable is shared.
    /// </summary>
    public VIPEventTierConf Clone()
    {
		return (VIPEventTierConf)this.MemberwiseClone();
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

        writer.Write( id );
        writer.Write( tiersSetID );
        writer.Write( goal );
        writer.Write( level );

        writer.AddToInfo( info );
    }
}
