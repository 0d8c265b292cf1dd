/*
 * Holds one human enemy type's settings, which are filled by XML attributes or by the fast binary
 * serializer. The constructor that takes SerializationInfo and GetObjectData must read and write
 * the same fields in the same order. GetDependancies and ArePacksReady ask
 * AssetBundlePacksProvider and keep the answers in non-serialized fields. ArePacksReady builds on
 * the list that GetDependancies returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class AIHumanParameters : ISerializable
{
	/// <summary>
	/// Filled on the first GetDependancies call. Later changes to humanId do not refresh it.
	/// </summary>
	[NonSerialized]
	private IList<string> _cachedDependancies;

	/// <summary>
	/// Only a true result is kept. While this is false, every ArePacksReady call asks the provider
	/// again.
	/// </summary>
	[NonSerialized]
	private bool _cachedArePacksReady;

	[XmlAttribute("humanId")]
	public string humanId;

	[XmlArray("Packs")]
	public string[] Packs;

	[XmlAttribute("modelName")]
	public string modelName;

	[XmlAttribute("destroyedModelName")]
	public string destroyedModelName;

	[XmlAttribute("MaxHealth")]
	public float MaxHealth;

	[XmlAttribute("MinScaleInCentimeters")]
	public float MinScaleInCentimeters;

	[XmlAttribute("MaxScaleInCentimeters")]
	public float MaxScaleInCentimeters;

	[XmlAttribute("WeaponId")]
	public string WeaponId;

	[XmlAttribute("EnemyAIType")]
	public EnemyAIType EnemyAIType;

	[XmlAttribute("DeathSound")]
	public string DeathSound;

	public EnemyArmorDataImpl EnemyArmorDataImpl;

	public AdvanceActionParameter advanceActionParameter;

	public AdvanceToFPParameters advanceToFPParameters;

	public SelectingFPParameters selectingFPParameters;

	public ChargeSequenceParameters chargeSequenceParameters;

	public GrenadeThrowingParameters grenadeThrowingParameters;

	public OfficerSpawningParameters officerSpawningParameters;

	public StationaryGunShootingParameters stationaryGunShootingParameters;

	public VehicleSitingParameters vehicleSitingParameters;

	public SurrendererParameters surrendererParameters;

	public SniperParameters sniperParameters;

	[XmlAttribute("IsHeavy")]
	public bool IsHeavy;

	/// <summary>
	/// One shared empty array, so CustomPacks never returns null and allocates nothing when Packs
	/// is unset.
	/// </summary>
	private static string[] _emptyPacks = new string[0];

	public IList<string> GetDependancies()
	{
		if (_cachedDependancies == null)
		{
			_cachedDependancies = AssetBundlePacksProvider.GetAllPacksForEntity(humanId);
		}
		return _cachedDependancies;
	}

	public bool ArePacksReady()
	{
		if (!_cachedArePacksReady)
		{
			// A pack that is still loading gives false, which is not stored, so callers can poll
			// until the packs become available.
			_cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(GetDependancies()));
		}
		return _cachedArePacksReady;
	}

	[XmlIgnore]
	public string[] CustomPacks
	{
		get
		{
			return Packs ?? _emptyPacks;
		}
	}

	/// <summary>
	/// Reads fields in exactly the order GetObjectData writes them. Inserting or reordering a field
	/// on one side alone shifts every later value.
	/// </summary>
	public AIHumanParameters(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);
		humanId = reader.ReadString();
		Packs = reader.ReadArray<string>();
		modelName = reader.ReadString();
		destroyedModelName = reader.ReadString();
		MaxHealth = reader.ReadSingle();
		MinScaleInCentimeters = reader.ReadSingle();
		MaxScaleInCentimeters = reader.ReadSingle();
		WeaponId = reader.ReadString();
		// The enum is stored as a boxed object holding its int value, so it is unboxed to int
		// before the cast back.
		EnemyAIType = (EnemyAIType)(int)reader.ReadObject();
		DeathSound = reader.ReadString();
		EnemyArmorDataImpl = (EnemyArmorDataImpl)reader.ReadObject();
		advanceActionParameter = (AdvanceActionParameter)reader.ReadObject();
		advanceToFPParameters = (AdvanceToFPParameters)reader.ReadObject();
		selectingFPParameters = (SelectingFPParameters)reader.ReadObject();
		chargeSequenceParameters = (ChargeSequenceParameters)reader.ReadObject();
		grenadeThrowingParameters = (GrenadeThrowingParameters)reader.ReadObject();
		officerSpawningParameters = (OfficerSpawningParameters)reader.ReadObject();
		stationaryGunShootingParameters = (StationaryGunShootingParameters)reader.ReadObject();
		vehicleSitingParameters = (VehicleSitingParameters)reader.ReadObject();
		surrendererParameters = (SurrendererParameters)reader.ReadObject();
		sniperParameters = (SniperParameters)reader.ReadObject();
		IsHeavy = reader.ReadBoolean();
	}

	public AIHumanParameters()
	{
	}

	/// <summary>
	/// A shallow copy. The nested parameter objects, the Packs array and the cached dependency list
	/// and ready flag are shared with the source.
	/// </summary>
	public AIHumanParameters Clone()
	{
		return (AIHumanParameters)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(humanId);
		writer.Write(Packs);
		writer.Write(modelName);
		writer.Write(destroyedModelName);
		writer.Write(MaxHealth);
		writer.Write(MinScaleInCentimeters);
		writer.Write(MaxScaleInCentimeters);
		writer.Write(WeaponId);
		writer.WriteObject(EnemyAIType);
		writer.Write(DeathSound);
		writer.WriteObject(EnemyArmorDataImpl);
		writer.WriteObject(advanceActionParameter);
		writer.WriteObject(advanceToFPParameters);
		writer.WriteObject(selectingFPParameters);
		writer.WriteObject(chargeSequenceParameters);
		writer.WriteObject(grenadeThrowingParameters);
		writer.WriteObject(officerSpawningParameters);
		writer.WriteObject(stationaryGunShootingParameters);
		writer.WriteObject(vehicleSitingParameters);
		writer.WriteObject(surrendererParameters);
		writer.WriteObject(sniperParameters);
		writer.Write(IsHeavy);
		// Nothing reaches the SerializationInfo until the buffered writer output is added here at
		// the end.
		writer.AddToInfo(info);
	}
}
