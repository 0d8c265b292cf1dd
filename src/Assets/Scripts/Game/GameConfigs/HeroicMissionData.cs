/*
 * Holds the settings of one heroic mission, filled from XML attributes and arrays, and copies
 * those settings to and from a binary form through the .NET ISerializable pattern. GetObjectData
 * pushes every field into a FastSerializer writer in a fixed sequence. The serialization
 * constructor pulls the fields back by position, so both methods must list the same fields, in the
 * same order, with matching read and write calls. Nullable numbers go through WriteObject and
 * ReadObject so an absent value stays null. Clone returns a shallow copy.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class HeroicMissionData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("HeroicMissionID")]
	public string HeroicMissionID;

	[XmlAttribute("MissionNameRef")]
	public string MissionNameRef;

	[XmlArray("DifficultyPointsList")]
	public float[] DifficultyPointsList;

	/// <summary>
	/// Nullable so that an absent cost stays distinct from a cost of 0. For that reason it is
	/// written with WriteObject rather than Write.
	/// </summary>
	[XmlAttribute("energyCost")]
	public int? energyCost;

	[XmlAttribute("LightmapPreset")]
	public string LightmapPreset;

	[XmlArray("ExternalVariables")]
	public string[] ExternalVariables;

	[XmlAttribute("Hivemind")]
	public string Hivemind;

	[XmlAttribute("objectiveDescriptionId")]
	public string objectiveDescriptionId;

	[XmlAttribute("Objective1")]
	public string Objective1;

	[XmlAttribute("Objective2")]
	public string Objective2;

	[XmlAttribute("Objective3")]
	public string Objective3;

	[XmlAttribute("BottomDescriptionId")]
	public string BottomDescriptionId;

	[XmlArray("RewardsSC")]
	public int[] RewardsSC;

	[XmlAttribute("RewardHC")]
	public int? RewardHC;

	[XmlAttribute("RewardTC")]
	public int? RewardTC;

	[XmlArray("LoseRewardsSC")]
	public int[] LoseRewardsSC;

	[XmlAttribute("LoseRewardHC")]
	public int? LoseRewardHC;

	[XmlAttribute("LoseRewardTC")]
	public int? LoseRewardTC;

	[XmlAttribute("RewardItemId")]
	public string RewardItemId;

	[XmlAttribute("RewardItemCount")]
	public int? RewardItemCount;

	[XmlAttribute("MissionLimitTime")]
	public int? MissionLimitTime;

	[XmlAttribute("MissionLimitTimeFlashing")]
	public int? MissionLimitTimeFlashing;

	[XmlArray("BuffsList")]
	public string[] BuffsList;

	//Constructor----------------------------------------------------------
	public HeroicMissionData(SerializationInfo info, StreamingContext context)
	{
		// The reader is given no field names, so each Read call below takes the next value that
		// GetObjectData wrote. A field inserted or moved in only one of the two methods shifts
		// every field after it.
		SerializationReader reader = SerializationReader.GetReader(info);

		HeroicMissionID = reader.ReadString();
		MissionNameRef = reader.ReadString();
		DifficultyPointsList = reader.ReadArray<float>();
		// ReadObject returns a boxed value or null, and the int? cast keeps null as null. For
		// example, a mission saved with no energyCost comes back with energyCost.HasValue false,
		// not 0.
		energyCost = (int?)reader.ReadObject();
		LightmapPreset = reader.ReadString();
		ExternalVariables = reader.ReadArray<string>();
		Hivemind = reader.ReadString();
		objectiveDescriptionId = reader.ReadString();
		Objective1 = reader.ReadString();
		Objective2 = reader.ReadString();
		Objective3 = reader.ReadString();
		BottomDescriptionId = reader.ReadString();
		// ReadArray<int> pairs with writer.Write(int[]) in GetObjectData. Reading it as another
		// element type would misread this array and everything after it.
		RewardsSC = reader.ReadArray<int>();
		RewardHC = (int?)reader.ReadObject();
		RewardTC = (int?)reader.ReadObject();
		LoseRewardsSC = reader.ReadArray<int>();
		LoseRewardHC = (int?)reader.ReadObject();
		LoseRewardTC = (int?)reader.ReadObject();
		RewardItemId = reader.ReadString();
		RewardItemCount = (int?)reader.ReadObject();
		MissionLimitTime = (int?)reader.ReadObject();
		MissionLimitTimeFlashing = (int?)reader.ReadObject();
		BuffsList = reader.ReadArray<string>();
	}

	public HeroicMissionData()
	{
	}

	//Methods--------------------------------------------------------------
	public HeroicMissionData Clone()
	{
		// MemberwiseClone copies references, so the clone shares DifficultyPointsList, RewardsSC,
		// LoseRewardsSC, ExternalVariables and BuffsList with this instance. Setting
		// clone.RewardsSC[0] also changes the original.
		return (HeroicMissionData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The writes below must mirror the reads in the serialization constructor one for one,
		// including Write versus WriteObject for each field.
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(HeroicMissionID);
		writer.Write(MissionNameRef);
		writer.Write(DifficultyPointsList);
		writer.WriteObject(energyCost);
		writer.Write(LightmapPreset);
		writer.Write(ExternalVariables);
		writer.Write(Hivemind);
		writer.Write(objectiveDescriptionId);
		writer.Write(Objective1);
		writer.Write(Objective2);
		writer.Write(Objective3);
		writer.Write(BottomDescriptionId);
		writer.Write(RewardsSC);
		writer.WriteObject(RewardHC);
		writer.WriteObject(RewardTC);
		writer.Write(LoseRewardsSC);
		writer.WriteObject(LoseRewardHC);
		writer.WriteObject(LoseRewardTC);
		writer.Write(RewardItemId);
		writer.WriteObject(RewardItemCount);
		writer.WriteObject(MissionLimitTime);
		writer.WriteObject(MissionLimitTimeFlashing);
		writer.Write(BuffsList);
		// Called last, after every field has been written, so info receives the complete sequence.
		writer.AddToInfo(info);
	}
}
