/*
 * Holds one aircraft entry's settings. The fields map to same-named XML attributes for
 * XmlSerializer, and are also streamed through FastSerializer via ISerializable. The
 * deserialization constructor and GetObjectData read and write the same 13 values by position,
 * with no names attached, so both lists must keep the same types in the same order. Clone gives a
 * field-by-field copy.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

[Serializable]
public class AIAirPlaneParameters : ISerializable
{
	#region Fields

	[XmlAttribute("airPlaneId")]
	public string airPlaneId;

	[XmlAttribute("RegionID")]
	public string RegionID;

	[XmlAttribute("Speed")]
	public float  Speed;

	[XmlAttribute("Damage")]
	public float  Damage;

	[XmlAttribute("Health")]
	public float  Health;

	/// <summary>
	/// The bomb and paratrooper counts are plain ints, and nothing in this class checks that a Min
	/// value does not exceed its Max.
	/// </summary>
	[XmlAttribute("MinBombsSpawn")]
	public int    MinBombsSpawn;

	[XmlAttribute("MaxBombsSpawn")]
	public int    MaxBombsSpawn;

	[XmlAttribute("MaxParatroopersSpawn")]
	public int    MaxParatroopersSpawn;

	[XmlAttribute("MinParatroopersSpawn")]
	public int    MinParatroopersSpawn;

	[XmlAttribute("LengthFlight")]
	public float  LengthFlight;

	[XmlAttribute("Class")]
	public string Class;

	[XmlAttribute("ModelPath")]
	public string ModelPath;

	[XmlAttribute("DestroyedModelPath")]
	public string DestroyedModelPath;

	#endregion


	#region Constructors And Destructor

	/// <summary>
	/// Each Read call consumes the next value from the stream, so this sequence mirrors
	/// GetObjectData line for line.
	/// </summary>
	public AIAirPlaneParameters(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		airPlaneId           = reader.ReadString();
		RegionID             = reader.ReadString();
		Speed                = reader.ReadSingle();
		Damage               = reader.ReadSingle();
		Health               = reader.ReadSingle();
		MinBombsSpawn        = reader.ReadInt32();
		MaxBombsSpawn        = reader.ReadInt32();
		// For paratroopers, Max is read before Min, the reverse of the bombs pair, which matches
		// the write order. Swapping the order on only one side would exchange the two values
		// without any error.
		MaxParatroopersSpawn = reader.ReadInt32();
		MinParatroopersSpawn = reader.ReadInt32();
		LengthFlight         = reader.ReadSingle();
		Class                = reader.ReadString();
		ModelPath            = reader.ReadString();
		DestroyedModelPath   = reader.ReadString();
	}


	public AIAirPlaneParameters()
	{
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// MemberwiseClone copies every field. All fields are strings or numbers, and strings are
	/// immutable, so changing the copy never affects the original.
	/// </summary>
	public AIAirPlaneParameters Clone()
	{
		return (AIAirPlaneParameters)this.MemberwiseClone();
	}

	#endregion


	#region ISerializable implementation

	/// <summary>
	/// Values go into the writer from GetWriter in declaration order and are attached to info by
	/// the single AddToInfo call at the end.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(airPlaneId);
		writer.Write(RegionID);
		writer.Write(Speed);
		writer.Write(Damage);
		writer.Write(Health);
		writer.Write(MinBombsSpawn);
		writer.Write(MaxBombsSpawn);
		writer.Write(MaxParatroopersSpawn);
		writer.Write(MinParatroopersSpawn);
		writer.Write(LengthFlight);
		writer.Write(Class);
		writer.Write(ModelPath);
		writer.Write(DestroyedModelPath);

		writer.AddToInfo(info);
	}

	#endregion
}
