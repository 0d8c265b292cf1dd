/*
 * Holds map icon settings: four scale factors and a list of IconInfo entries that tie an icon id,
 * a weapon type and a mission class to a map joint, a prefab and a sprite name. MapIconsConfig
 * serializes the four scales first and then the list. IconInfo serializes its own six fields in a
 * fixed order. In both classes the serialization constructor reads back in exactly the order
 * GetObjectData writes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class MapIconsConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("spriteScale")]
	public float spriteScale;

	[XmlAttribute("centerScale")]
	public float centerScale;

	[XmlAttribute("normalScale")]
	public float normalScale;

	[XmlAttribute("tappedScale")]
	public float tappedScale;

	/// <summary>
	/// Initialized here so a config built with the parameterless constructor starts with an empty
	/// list rather than null.
	/// </summary>
	public List<IconInfo> items = new List<IconInfo>();

	//Constructor----------------------------------------------------------
	public MapIconsConfig()
	{
	}

	public MapIconsConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// The four scales are read before the list because GetObjectData writes them first.
		// Swapping the order in one method only would mix the scale floats with the list data.
		spriteScale = reader.ReadSingle();
		centerScale = reader.ReadSingle();
		normalScale = reader.ReadSingle();
		tappedScale = reader.ReadSingle();
		// Copies the deserialized IconInfo entries into a new List owned by this config.
		items = new List<IconInfo>(reader.ReadList<IconInfo>());
	}

	//Methods--------------------------------------------------------------
	public static MapIconsConfig LoadInstance()
	{
		// Returns the result of Utils.DeserializeObject for the literal MapIcons.xml path.
		return Utils.DeserializeObject<MapIconsConfig>("Assets/Configs/XML/MapIcons.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(spriteScale);
		writer.Write(centerScale);
		writer.Write(normalScale);
		writer.Write(tappedScale);
		writer.Write(items);
		writer.AddToInfo(info);
	}
}

[Serializable]
public class IconInfo : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("iconID")]
	public string iconID;

	[XmlAttribute("weaponType")]
	public WeaponType weaponType;

	[XmlAttribute("missionClass")]
	public MissionClass missionClass;

	[XmlAttribute("mapJoint")]
	public string mapJoint;

	[XmlAttribute("mapIconPrefab")]
	public string mapIconPrefab;

	[XmlAttribute("iconSpriteName")]
	public string iconSpriteName;

	//Constructor----------------------------------------------------------
	public IconInfo(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);

		iconID = reader.ReadString();
		// Both enums are written as objects and read back by unboxing to int and then converting.
		// The stored values must be present at these positions or the unboxing throws.
		weaponType = (WeaponType)(int)reader.ReadObject();
		missionClass = (MissionClass)(int)reader.ReadObject();
		mapJoint = reader.ReadString();
		mapIconPrefab = reader.ReadString();
		iconSpriteName = reader.ReadString();
	}

	public IconInfo()
	{
	}

	//Methods--------------------------------------------------------------
	public IconInfo Clone()
	{
		// Fields are strings and enums, so the shallow copy shares nothing mutable.
		return (IconInfo)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(iconID);
		writer.WriteObject(weaponType);
		writer.WriteObject(missionClass);
		writer.Write(mapJoint);
		writer.Write(mapIconPrefab);
		writer.Write(iconSpriteName);
		writer.AddToInfo(info);
	}
}
