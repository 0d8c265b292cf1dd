/*
 * One CVA row of seven attribute-mapped fields, filled from XML by XmlSerializer or streamed by
 * position through FastSerializer. The constructor and GetObjectData must keep the same order:
 * index, id, isIndirect, rewardId, amount, delay, adZone.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

[Serializable]
public class CVAData : ISerializable
{
	#region Fields

	[XmlAttribute("index")]
	public int    index;

	[XmlAttribute("id")]
	public string id;

	/// <summary>
	/// isIndirect is a string, so XmlSerializer stores the attribute text unchanged, and no bool
	/// conversion happens in this class.
	/// </summary>
	[XmlAttribute("isIndirect")]
	public string isIndirect;

	[XmlAttribute("rewardId")]
	public string rewardId;

	[XmlAttribute("amount")]
	public int    amount;

	[XmlAttribute("delay")]
	public int    delay;

	[XmlAttribute("adZone")]
	public string adZone;

	#endregion


	#region Constructors And Destructor

	public CVAData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		index      = reader.ReadInt32();
		id         = reader.ReadString();
		isIndirect = reader.ReadString();
		rewardId   = reader.ReadString();
		amount     = reader.ReadInt32();
		delay      = reader.ReadInt32();
		adZone     = reader.ReadString();
	}


	public CVAData()
	{
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// Field-by-field copy; ints and immutable strings make it independent of the original.
	/// </summary>
	public CVAData Clone()
	{
		return (CVAData)this.MemberwiseClone();
	}

	#endregion


	#region ISerializable implementation

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(index);
		writer.Write(id);
		writer.Write(isIndirect);
		writer.Write(rewardId);
		writer.Write(amount);
		writer.Write(delay);
		writer.Write(adZone);

		writer.AddToInfo(info);
	}

	#endregion
}
