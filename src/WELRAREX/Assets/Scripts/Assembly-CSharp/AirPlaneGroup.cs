/*
 * One configured airplane group, which holds a squad and wave link, an enemy ID, a count range, a
 * formation shape and a plane interval. It is serialized as XML attributes or by the fast
 * serializer. The constructor that takes SerializationInfo and GetObjectData must keep the same
 * field order.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class AirPlaneGroup : ISerializable
{
	[XmlAttribute("groupId")]
	public string groupId;

	[XmlAttribute("RegionID")]
	public string RegionID;

	[XmlAttribute("SquadId")]
	public string SquadId;

	[XmlAttribute("WaveID")]
	public string WaveID;

	[XmlAttribute("NextWaveID")]
	public string NextWaveID;

	[XmlAttribute("EnemyID")]
	public string EnemyID;

	/// <summary>
	/// The airplane spawner node uses CountMin and CountMax as an integer Random.Range whose max is
	/// excluded.
	/// </summary>
	[XmlAttribute("CountMax")]
	public int CountMax;

	[XmlAttribute("CountMin")]
	public int CountMin;

	[XmlAttribute("ShapeGroup")]
	public GroupShape ShapeGroup;

	[XmlAttribute("PlaneInterval")]
	public float PlaneInterval;

	public AirPlaneGroup(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);
		groupId = reader.ReadString();
		RegionID = reader.ReadString();
		SquadId = reader.ReadString();
		WaveID = reader.ReadString();
		NextWaveID = reader.ReadString();
		EnemyID = reader.ReadString();
		CountMax = reader.ReadInt32();
		CountMin = reader.ReadInt32();
		// The shape enum is stored boxed and is unboxed to int before the cast back.
		ShapeGroup = (GroupShape)(int)reader.ReadObject();
		PlaneInterval = reader.ReadSingle();
	}

	public AirPlaneGroup()
	{
	}

	/// <summary>
	/// A shallow copy. Every field is a string or a value, so the copy can be changed without
	/// affecting the source.
	/// </summary>
	public AirPlaneGroup Clone()
	{
		return (AirPlaneGroup)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(groupId);
		writer.Write(RegionID);
		writer.Write(SquadId);
		writer.Write(WaveID);
		writer.Write(NextWaveID);
		writer.Write(EnemyID);
		writer.Write(CountMax);
		writer.Write(CountMin);
		writer.WriteObject(ShapeGroup);
		writer.Write(PlaneInterval);
		writer.AddToInfo(info);
	}
}
