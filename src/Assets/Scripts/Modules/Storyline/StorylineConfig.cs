/*
 * Defines storyline records. Speakers carry a texture, two localized text ids, a tutorial id and
 * region ids; storyline replicas tie a mission and speaker to text, a text slot, a root name and
 * lists of targets and sitters. VehicleSlot describes a seat position. Localized strings are
 * resolved through Strings.GetString on every property read rather than stored. The two
 * ISerializable records read fields in the same order GetObjectData writes them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using FastSerializer;
using Zenmetor.Localization;

[Serializable]
public class SpeakerData : ISerializable
{
	[XmlAttribute("speakerId")]
	public string speakerId;
	[XmlAttribute("textureName")]
	public string textureName;
	[XmlAttribute("text1Id")]
	public string text1Id;
	[XmlAttribute("text2Id")]
	public string text2Id;
	[XmlAttribute("tutorialId")]
	public int 	tutorialId;
	/// <summary>
	/// Unlike the attribute fields, regionIds is an XML array element, serialized with the generic
	/// array calls.
	/// </summary>
	[XmlArray("regionIds")]
	public string[] regionIds;

	public SpeakerData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		speakerId = reader.ReadString();
		textureName = reader.ReadString();
		text1Id = reader.ReadString();
		text2Id = reader.ReadString();
		tutorialId = reader.ReadInt32();
		regionIds = reader.ReadArray<string>();
	}

	public SpeakerData()
	{
	}

	/// <summary>
	/// Resolved on each access, so the text follows the currently loaded localization.
	/// </summary>
	[XmlIgnore]
	public string Text1
	{
		get
		{
			return Strings.GetString(this.text1Id);
		}
	}

	[XmlIgnore]
	public string Text2
	{
		get
		{
			return Strings.GetString(this.text2Id);
		}
	}
	
	/// <summary>
	/// Shallow copy: the clone shares the regionIds array, so changing an element affects both.
	/// </summary>
	public SpeakerData Clone()
	{
		return (SpeakerData)this.MemberwiseClone();
	}	


	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(speakerId);
		writer.Write(textureName);
		writer.Write(text1Id);
		writer.Write(text2Id);
		writer.Write(tutorialId);
		writer.Write<string>(regionIds);
		writer.AddToInfo(info);
	}

	#endregion	
}

[Serializable]
public class StorylineData : ISerializable
{
	[XmlAttribute("replicaId")]
	public string replicaId;
	[XmlAttribute("missionId")]
	public string missionId;
	[XmlAttribute("speakerId")]
	public string speakerId;
	[XmlAttribute("text")]
	public string text;
	[XmlAttribute("textSlot")]
	public int textSlot;
	[XmlAttribute("rootName")]
	public string rootName;
	[XmlArray("targets")]
	public string[] targets;
	[XmlArray("sitters")]
	public string[] sitters;


	public StorylineData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		replicaId = reader.ReadString();
		missionId = reader.ReadString();
		speakerId = reader.ReadString();
		text = reader.ReadString();
		textSlot = reader.ReadInt32();
		rootName = reader.ReadString();
		targets = reader.ReadArray<string>();
		sitters = reader.ReadArray<string>();
	}


	public StorylineData()
	{
	}

	[XmlIgnore]
	public string TextLocal
	{
		get
		{
			return Strings.GetString(this.text);
		}
	}

	/// <summary>
	/// Shallow copy; the targets and sitters arrays are shared with the original.
	/// </summary>
	public StorylineData Clone()
	{
		return (StorylineData)this.MemberwiseClone();
	}	

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(replicaId);
		writer.Write(missionId);
		writer.Write(speakerId);
		writer.Write(text);
		writer.Write(textSlot);
		writer.Write(rootName);
		writer.Write<string>(targets);
		writer.Write<string>(sitters);
		writer.AddToInfo(info);
	}

	#endregion	
}

/// <summary>
/// Uses plain [Serializable] without a FastSerializer path; fields marked HideInInspector are
/// hidden from the Unity inspector.
/// </summary>
[Serializable]
public class VehicleSlot
{
	public string DummyName;
	[HideInInspector]
	public bool Used;
	[HideInInspector]
	public Transform TransformSlot;
	public EmptySlotBlokingType BlockingType;
	public EVehicleSlotType SlotType;
	public string BaseAnimation;
	[HideInInspector]
	public AIHumanDummyPath DummyPath;
	[HideInInspector]
	public float Angle;
	[HideInInspector]
	public VehicleState VehicleState;

	/// <summary>
	/// Shallow copy; reference fields such as TransformSlot and DummyPath point to the same objects
	/// as the original.
	/// </summary>
	public VehicleSlot Clone()
	{
		return (VehicleSlot)this.MemberwiseClone();
	}
}
