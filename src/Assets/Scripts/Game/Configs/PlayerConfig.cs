/*
 * Holds player and gameplay tuning values and gives two ways to fill them. LoadInstance reads them
 * from an XML asset through XmlSerializer-style attributes, and the ISerializable pair reads and
 * writes the same values as a fixed-order FastSerializer stream. The constructor that takes
 * SerializationInfo must read fields in exactly the order and types GetObjectData writes them, so
 * any field added, removed or moved must be changed in both. The weapon helpers turn a WeaponType
 * into a position in WeaponTypes and use it to index the parallel arrays WeaponNames and
 * WeaponShopGroups. Init fills the encrypted energy-cost copy from its plain value once loading is
 * done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Implementing ISerializable means the binary serializer calls GetObjectData to save an instance
/// and the (SerializationInfo, StreamingContext) constructor to restore it, not reflection over the
/// fields.
/// </summary>
[Serializable]
public class PlayerConfig : System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Neither GetObjectData nor the binary constructor touches this field, so after binary loading
    /// it holds its default until Init copies RestoreNowEnergyCostHC into it.
    /// </summary>
    [NonSerialized]
    public Zenmetor.RuntimeDataProtection.Encrypted<int> RestoreNowEnergyCostEncrypted;

    /// <summary>
    /// Each attribute name is the key looked up in Player.xml, so renaming a field is safe only
    /// while the string in its XmlAttribute stays the same.
    /// </summary>
    [XmlAttribute("TutorialSCReward")]
    public int TutorialSCReward;
    [XmlAttribute("DefaultSoftCurrency")]
    public int DefaultSoftCurrency;
    [XmlAttribute("DefaultHardCurrency")]
    public int DefaultHardCurrency;
    [XmlAttribute("DefaultGemsCurrency")]
    public int DefaultGemsCurrency;
    [XmlAttribute("EnergyMax")]
    public int EnergyMax;
    [XmlAttribute("EnergyRegenPeriod")]
    public int EnergyRegenPeriod;
    [XmlAttribute("EnergyRegenDelta")]
    public int EnergyRegenDelta;
    [XmlAttribute("EnemyGrenadeDamage")]
    public int EnemyGrenadeDamage;
    [XmlAttribute("EnemyGrenadeDamageInCover")]
    public int EnemyGrenadeDamageInCover;
    [XmlAttribute("EnemyGrenadeDamageToTank")]
    public int EnemyGrenadeDamageToTank;
    [XmlAttribute("EnemyGrenadeDamageInCoverToTank")]
    public int EnemyGrenadeDamageInCoverToTank;
    [XmlAttribute("EnergyIAPProductId")]
    public string EnergyIAPProductId;
    /// <summary>
    /// XmlSerializer reads bool attributes as xsd:boolean, so the XML value must be true, false, 1
    /// or 0; any other text fails deserialization.
    /// </summary>
    [XmlAttribute("TurnOnEnergy")]
    public bool TurnOnEnergy;
    /// <summary>
    /// Only this plain value goes into the binary stream (GetObjectData writes it after
    /// TurnOnEnergy); the encrypted copy is rebuilt from it by Init.
    /// </summary>
    [XmlAttribute("RestoreNowEnergyCostHC")]
    public int RestoreNowEnergyCostHC;

    /// <summary>
    /// WeaponTypes, WeaponNames and WeaponShopGroups are used as parallel arrays: the position of a
    /// type in WeaponTypes selects the entry at the same position in the other two, so they must
    /// stay aligned and WeaponNames and WeaponShopGroups must be at least as long as WeaponTypes.
    /// </summary>
    [XmlArray("WeaponTypes")]
    public WeaponType[] WeaponTypes;
    /// <summary>
    /// With XmlArray and no XmlArrayItem, XmlSerializer expects a DefaultWeapons element whose
    /// children use the default item element name for the element type, such as string for these
    /// string arrays.
    /// </summary>
    [XmlArray("DefaultWeapons")]
    public string[] DefaultWeapons;
    [XmlArray("FirstRegionWeapons")]
    public string[] FirstRegionWeapons;
    [XmlArray("WeaponShopGroups")]
    public String[] WeaponShopGroups;
    [XmlArray("WeaponNames")]
    public String[] WeaponNames;
    [XmlArray("WeaponSaveIds")]
    public String[] WeaponSaveIds;
    [XmlArray("WeaponRequirementIcon")]
    public string[] WeaponRequirementIcon;

    [XmlAttribute("DefaultArmorId")]
    public string DefaultArmorId;
    [XmlAttribute("GrenadesAmount")]
    public int GrenadesAmount;
    [XmlAttribute("RevivesAmount")]
    public int RevivesAmount;
    [XmlAttribute("MedkitsAmount")]
    public int MedkitsAmount;
    [XmlAttribute("InformantAmount")]
    public int InformantAmount;
    [XmlAttribute("AirStrikeAmount")]
    public int AirStrikeAmount;
    [XmlAttribute("AirStrikeSeconds")]
    public int AirStrikeSeconds;
    [XmlAttribute("AirStrikeDamage")]
    public int AirStrikeDamage;
    [XmlAttribute("AirStrikeDamageForTutorial")]
    public int AirStrikeDamageForTutorial;
    /// <summary>
    /// XmlSerializer parses float attributes culture-invariantly, so values in the XML must use a
    /// dot as the decimal separator whatever the device locale is.
    /// </summary>
    [XmlAttribute("DamageReduction")]
    public float DamageReduction;
    [XmlAttribute("MaxHealth")]
    public float MaxHealth;
    [XmlAttribute("MinTutorialHealth")]
    public float MinTutorialHealth;
    [XmlAttribute("MinHealthPercentage")]
    public float MinHealthPercentage;
    [XmlAttribute("ImmortalTimeAfterRevive")]
    public float ImmortalTimeAfterRevive;
    [XmlAttribute("ContusionDamageThreshold")]
    public float ContusionDamageThreshold;
    [XmlAttribute("DefaultSway")]
    public float DefaultSway;
    [XmlAttribute("SwayRateX")]
    public float SwayRateX;
    [XmlAttribute("SwayRateY")]
    public float SwayRateY;
    [XmlAttribute("SwayAmplitudeX")]
    public float SwayAmplitudeX;
    [XmlAttribute("SwayAmplitudeY")]
    public float SwayAmplitudeY;
    [XmlAttribute("TransitionPlayerRotationSpeed")]
    public float TransitionPlayerRotationSpeed;
    [XmlAttribute("TransitionTimeGoGoGo")]
    public float TransitionTimeGoGoGo;
    [XmlAttribute("TransitionTimeDutyFree")]
    public float TransitionTimeDutyFree;
    [XmlAttribute("TransitionTimeCameraFlight")]
    public float TransitionTimeCameraFlight;
    [XmlAttribute("Mission3DObjectiveSkipDelayTime")]
    public float Mission3DObjectiveSkipDelayTime;
    [XmlAttribute("CompleteFirstWaveInEndlessModeSC")]
    public float CompleteFirstWaveInEndlessModeSC;
    [XmlAttribute("DeltaForAdditionalSCNextWaveSC")]
    public float DeltaForAdditionalSCNextWaveSC;
    [XmlAttribute("SurrenderingHumanRewardCount")]
    public int SurrenderingHumanRewardCount;
    [XmlAttribute("SurrenderingHumanRewardType")]
    public string SurrenderingHumanRewardType;
    [XmlAttribute("SurrenderingHumanRewardMaxRewardPeople")]
    public int SurrenderingHumanRewardMaxRewardPeople;
    [XmlAttribute("MultikillPeriod")]
    public float MultikillPeriod;
    [XmlAttribute("MultikillMinEnemies")]
    public int MultikillMinEnemies;
    [XmlAttribute("DelayAfterBlockingComplete")]
    public float DelayAfterBlockingComplete;
    [XmlAttribute("DelayAfterMissionCompleteRifle")]
    public float DelayAfterMissionCompleteRifle;
    [XmlAttribute("DelayAfterMissionCompleteSmg")]
    public float DelayAfterMissionCompleteSmg;
    [XmlAttribute("DelayAfterMissionCompleteBazooka")]
    public float DelayAfterMissionCompleteBazooka;
    [XmlAttribute("DelayAfterMissionCompleteTank")]
    public float DelayAfterMissionCompleteTank;
    [XmlAttribute("DelayAfterDeath")]
    public float DelayAfterDeath;
    [XmlAttribute("DelayResetTarget")]
    public float DelayResetTarget;
    [XmlAttribute("HealthInMedkit")]
    public float HealthInMedkit;
    [XmlAttribute("WarningBazookaTime")]
    public float WarningBazookaTime;
    [XmlAttribute("WarningBazookaGlowTime")]
    public float WarningBazookaGlowTime;
    [XmlAttribute("WarningGrenadeTime")]
    public float WarningGrenadeTime;
    [XmlAttribute("WarningGrenadeGlowTime")]
    public float WarningGrenadeGlowTime;
    [XmlAttribute("WarningMovingTankTime")]
    public float WarningMovingTankTime;
    [XmlAttribute("WarningMovingTankGlowTime")]
    public float WarningMovingTankGlowTime;
    [XmlAttribute("WarningTankTime")]
    public float WarningTankTime;
    [XmlAttribute("WarningTankGlowTime")]
    public float WarningTankGlowTime;
    [XmlAttribute("WarningSniperTime")]
    public float WarningSniperTime;
    [XmlAttribute("WarningSniperGlowTime")]
    public float WarningSniperGlowTime;
    [XmlAttribute("FirstKillReward")]
    public int FirstKillReward;
    [XmlAttribute("SubsequentKillReward")]
    public int SubsequentKillReward;
    [XmlAttribute("KillRewardCap")]
    public int KillRewardCap;

    [XmlAttribute("TurnOnTrialPay")]
    public bool TurnOnTrialPay;
    [XmlAttribute("TurnOnAdColony")]
    public bool TurnOnAdColony;
    [XmlAttribute("TurnOnFlurryAds")]
    public bool TurnOnFlurryAds;
    [XmlAttribute("TurnOnMoPub")]
    public bool TurnOnMoPub;
    [XmlAttribute("TurnOnPlayHavenPlacements")]
    public bool TurnOnPlayHavenPlacements;
    [XmlAttribute("TurnOnSmartPacksLoad")]
    public bool TurnOnSmartPacksLoad;

    [XmlAttribute("VideoAdsRewardAmount")]
    public int VideoAdsRewardAmount;

    [XmlAttribute("ShowGrindButtonAfterCompletingMission")]
    public string ShowGrindButtonAfterCompletingMission;
    [XmlArray("ShowRateMeDlgAfterCompletingMissions")]
    public string[] ShowRateMeDlgAfterCompletingMissions;
    [XmlAttribute("ShowHeroicPopupOnAppStart")]
    public bool ShowHeroicPopupOnAppStart;
    [XmlAttribute("UnlockFlamethrowerAfterCompletingNumberOfMissions")]
    public int UnlockFlamethrowerAfterCompletingNumberOfMissions;
    [XmlArray("UnlockFlamethrowerAfterCompletingMissions")]
    public string[] UnlockFlamethrowerAfterCompletingMissions;
    [XmlAttribute("UnlockFlamethrowerConditionIsConjunctive")]
    public bool UnlockFlamethrowerConditionIsConjunctive;
    [XmlAttribute("LadderWeaponResctictionByRegion")]
    public bool LadderWeaponResctictionByRegion;
    
    [XmlAttribute("DefaultSuitId")]
    public string DefaultSuitId;

    [XmlAttribute("MaxTutorialArrowShowsNumber")]
    public int MaxTutorialArrowShowsNumber;
    /// <summary>
    /// As an XML attribute this enum must be written as a WeaponType member name; in the binary
    /// stream it goes through WriteObject and ReadObject instead of a typed Write and Read like the
    /// other scalar fields.
    /// </summary>
    [XmlAttribute("TutorialWeaponToSelect")]
    public WeaponType TutorialWeaponToSelect;
    [XmlAttribute("TutorialAirStrikeMission")]
    public string TutorialAirStrikeMission;
    [XmlAttribute("TutorialAirStrikeBlocking")]
    public int TutorialAirStrikeBlocking;

    [XmlAttribute("TankModelScale")]
    public float TankModelScale;
    [XmlAttribute("TankBarrelLookDistance")]
    public float TankBarrelLookDistance;
    [XmlAttribute("TankTransitionAppearOffset")]
    public float TankTransitionAppearOffset;
    [XmlAttribute("TankTransitionAppearSpeed")]
    public float TankTransitionAppearSpeed;
    [XmlAttribute("TankChangeVPSpeed")]
    public float TankChangeVPSpeed;
    [XmlAttribute("TankDeathDuration")]
    public float TankDeathDuration;

    [XmlAttribute("CVALimit")]
    public int CVALimit;
    [XmlAttribute("CVADelay")]
    public int CVADelay;

    [XmlAttribute("MoPubDeltaMin")]
    public int MoPubDeltaMin;
    [XmlAttribute("MoPubAmountPerDay")]
    public int MoPubAmountPerDay;
    [XmlAttribute("MoPubSessionNumber")]
    public int MoPubSessionNumber;

    [XmlAttribute("ShowHealthBarDuration")]
    public float ShowHealthBarDuration;

    /// <summary>
    /// The initializer gives a non-null empty list to instances built with the parameterless
    /// constructor; the binary constructor replaces it with a new list built from the stream.
    /// </summary>
    public List<FeatureData> features = new List<FeatureData>();

    /// <summary>
    /// The parameterless constructor is the one XmlSerializer uses before setting the fields, so it
    /// must stay public.
    /// </summary>
    public PlayerConfig()
    {

    }
    /// <summary>
    /// Restores an instance from the binary stream that GetObjectData produced. Each read consumes
    /// the next value in the stream, so a read of the wrong type or a skipped field shifts every
    /// value after it onto the wrong field.
    /// </summary>
    public PlayerConfig(System.Runtime.Serialization.SerializationInfo info,
                    System.Runtime.Serialization.StreamingContext context)
    {
        // The reader wraps the data that AddToInfo stored into info when the instance was saved.
        FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);
        TutorialSCReward = reader.ReadInt32();
        DefaultSoftCurrency = reader.ReadInt32();
        DefaultHardCurrency = reader.ReadInt32();
        DefaultGemsCurrency = reader.ReadInt32();
        EnergyMax = reader.ReadInt32();
        EnergyRegenPeriod = reader.ReadInt32();
        EnergyRegenDelta = reader.ReadInt32();
        EnemyGrenadeDamage = reader.ReadInt32();
        EnemyGrenadeDamageInCover = reader.ReadInt32();
        EnemyGrenadeDamageToTank = reader.ReadInt32();
        EnemyGrenadeDamageInCoverToTank = reader.ReadInt32();
        EnergyIAPProductId = reader.ReadString();
        TurnOnEnergy = reader.ReadBoolean();
        RestoreNowEnergyCostHC = reader.ReadInt32();
        // ReadArray<T> pairs with the ICollection<T> writes in GetObjectData, and its result is
        // cast back to the array type of each field.
        WeaponTypes = (WeaponType[])reader.ReadArray<WeaponType>();
        DefaultWeapons = (string[])reader.ReadArray<string>();
        FirstRegionWeapons = (string[])reader.ReadArray<string>();
        WeaponShopGroups = (string[])reader.ReadArray<string>();
        WeaponNames = (string[])reader.ReadArray<string>();
        WeaponSaveIds = (string[])reader.ReadArray<string>();
        WeaponRequirementIcon = (string[])reader.ReadArray<string>();
        DefaultArmorId = reader.ReadString();
        GrenadesAmount = reader.ReadInt32();
        RevivesAmount = reader.ReadInt32();
        MedkitsAmount = reader.ReadInt32();
        InformantAmount = reader.ReadInt32();
        AirStrikeAmount = reader.ReadInt32();
        AirStrikeSeconds = reader.ReadInt32();
        AirStrikeDamage = reader.ReadInt32();
        AirStrikeDamageForTutorial = reader.ReadInt32();
        DamageReduction = reader.ReadSingle();
        MaxHealth = reader.ReadSingle();
        MinTutorialHealth = reader.ReadSingle();
        MinHealthPercentage = reader.ReadSingle();
        ImmortalTimeAfterRevive = reader.ReadSingle();
        ContusionDamageThreshold = reader.ReadSingle();
        DefaultSway = reader.ReadSingle();
        SwayRateX = reader.ReadSingle();
        SwayRateY = reader.ReadSingle();
        SwayAmplitudeX = reader.ReadSingle();
        SwayAmplitudeY = reader.ReadSingle();
        TransitionPlayerRotationSpeed = reader.ReadSingle();
        TransitionTimeGoGoGo = reader.ReadSingle();
        TransitionTimeDutyFree = reader.ReadSingle();
        TransitionTimeCameraFlight = reader.ReadSingle();
        Mission3DObjectiveSkipDelayTime = reader.ReadSingle();
        CompleteFirstWaveInEndlessModeSC = reader.ReadSingle();
        DeltaForAdditionalSCNextWaveSC = reader.ReadSingle();
        SurrenderingHumanRewardCount = reader.ReadInt32();
        SurrenderingHumanRewardType = reader.ReadString();
        SurrenderingHumanRewardMaxRewardPeople = reader.ReadInt32();
        MultikillPeriod = reader.ReadSingle();
        MultikillMinEnemies = reader.ReadInt32();
        DelayAfterBlockingComplete = reader.ReadSingle();
        DelayAfterMissionCompleteRifle = reader.ReadSingle();
        DelayAfterMissionCompleteSmg = reader.ReadSingle();
        DelayAfterMissionCompleteBazooka = reader.ReadSingle();
        DelayAfterMissionCompleteTank = reader.ReadSingle();
        DelayAfterDeath = reader.ReadSingle();
        DelayResetTarget = reader.ReadSingle();
        HealthInMedkit = reader.ReadSingle();
        WarningBazookaTime = reader.ReadSingle();
        WarningBazookaGlowTime = reader.ReadSingle();
        WarningGrenadeTime = reader.ReadSingle();
        WarningGrenadeGlowTime = reader.ReadSingle();
        WarningMovingTankTime = reader.ReadSingle();
        WarningMovingTankGlowTime = reader.ReadSingle();
        WarningTankTime = reader.ReadSingle();
        WarningTankGlowTime = reader.ReadSingle();
        WarningSniperTime = reader.ReadSingle();
        WarningSniperGlowTime = reader.ReadSingle();
        FirstKillReward = reader.ReadInt32();
        SubsequentKillReward = reader.ReadInt32();
        KillRewardCap = reader.ReadInt32();
        TurnOnTrialPay = reader.ReadBoolean();
        TurnOnAdColony = reader.ReadBoolean();
        TurnOnFlurryAds = reader.ReadBoolean();
        TurnOnMoPub = reader.ReadBoolean();
        TurnOnPlayHavenPlacements = reader.ReadBoolean();
        TurnOnSmartPacksLoad = reader.ReadBoolean();
        VideoAdsRewardAmount = reader.ReadInt32();
        ShowGrindButtonAfterCompletingMission = reader.ReadString();
        ShowRateMeDlgAfterCompletingMissions = (string[])reader.ReadArray<string>();
        ShowHeroicPopupOnAppStart = reader.ReadBoolean();
        UnlockFlamethrowerAfterCompletingNumberOfMissions = reader.ReadInt32();
        UnlockFlamethrowerAfterCompletingMissions = (string[])reader.ReadArray<string>();
        UnlockFlamethrowerConditionIsConjunctive = reader.ReadBoolean();
        LadderWeaponResctictionByRegion = reader.ReadBoolean();
        DefaultSuitId = reader.ReadString();
        MaxTutorialArrowShowsNumber = reader.ReadInt32();
        // The value comes back as object and is cast to WeaponType; this pairs with WriteObject at
        // the same position in GetObjectData.
        TutorialWeaponToSelect = (WeaponType)reader.ReadObject();
        TutorialAirStrikeMission = reader.ReadString();
        TutorialAirStrikeBlocking = reader.ReadInt32();
        TankModelScale = reader.ReadSingle();
        TankBarrelLookDistance = reader.ReadSingle();
        TankTransitionAppearOffset = reader.ReadSingle();
        TankTransitionAppearSpeed = reader.ReadSingle();
        TankChangeVPSpeed = reader.ReadSingle();
        TankDeathDuration = reader.ReadSingle();
        CVALimit = reader.ReadInt32();
        CVADelay = reader.ReadInt32();
        MoPubDeltaMin = reader.ReadInt32();
        MoPubAmountPerDay = reader.ReadInt32();
        MoPubSessionNumber = reader.ReadInt32();
        ShowHealthBarDuration = reader.ReadSingle();
        // The list read from the stream is copied into a fresh List<FeatureData>, so features
        // always ends up as a List regardless of the collection type ReadList returns.
        features = new List<FeatureData>(reader.ReadList<FeatureData>());
    }

    public ArmorData DefaultArmor
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    /// The int converts to Encrypted&lt;int&gt; on assignment. Call this after either loading path;
    /// a later change to RestoreNowEnergyCostHC is not reflected until Init runs again.
    /// </summary>
    public void Init()
    {
        RestoreNowEnergyCostEncrypted = RestoreNowEnergyCostHC;
    }

    /// <summary>
    /// This value lives in the TrajectoryCameraConfig singleton asset, so it is neither read from
    /// Player.xml nor written by GetObjectData.
    /// </summary>
    public AnimationCurve FactorMove 
    { 
        get { return SingletonAsset<TrajectoryCameraConfig>.Instance.FactorMove; } 
    }

    /// <summary>
    /// Looks up the weapon's group string and returns the first position where that string occurs
    /// in WeaponShopGroups, so weapons that share a group share a shop index. Example:
    /// WeaponShopGroups {A, B, A} and a weapon at position 2 gives group A and result 0. Because
    /// the searched string comes from WeaponShopGroups itself, the result is never -1 when the call
    /// returns normally.
    /// </summary>
    public int WeaponTypeToShopIndex(WeaponType weaponType)
    {
        return Array.FindIndex(WeaponShopGroups, g => g == GetShopGroupbyWeaponType(weaponType));
    }

    /// <summary>
    /// Uses the last occurrence, so for WeaponTypes {X, Y, X} the type X maps to 2. A type that is
    /// not listed maps to 0, so callers silently get the first entry of the parallel arrays rather
    /// than an error. Array.LastIndexOf throws ArgumentNullException if WeaponTypes is null.
    /// </summary>
    public int WeaponTypeToIndex(WeaponType weaponType)
    {
        int ind = Array.LastIndexOf(WeaponTypes, weaponType);

        if (ind == -1) return 0;

        return ind;
    }

    public string GetWeaponNameByWeaponType(WeaponType weaponType)
    {
        // An unlisted weapon type yields WeaponNames[0] through the fallback in WeaponTypeToIndex;
        // a WeaponNames shorter than the found index throws IndexOutOfRangeException.
        return WeaponNames[WeaponTypeToIndex(weaponType)];
    }

    public string GetWeaponNameLocByWeaponType(WeaponType weaponType)
    {
        // The WeaponNames entry is used as a localization key, and Strings.GetString returns the
        // translated text for it.
        return Zenmetor.Localization.Strings.GetString(WeaponNames[WeaponTypeToIndex(weaponType)]);
    }

    public string GetShopGroupbyWeaponType(WeaponType weaponType)
    {
        // Shares the fallback of WeaponTypeToIndex, so an unlisted type returns the first shop
        // group.
        return WeaponShopGroups[WeaponTypeToIndex(weaponType)];
    }

    /// <summary>
    /// Reads the config from a fixed asset path. Init is not called here, so the caller has to call
    /// it before RestoreNowEnergyCostEncrypted is used.
    /// </summary>
    public static PlayerConfig LoadInstance()
    {
        return Utils.DeserializeObject<PlayerConfig>("Assets/Configs/XML/Player.xml");
    }

	/// <summary>
	/// Writes every serialized field in one fixed order that the binary constructor mirrors read
	/// for read; RestoreNowEnergyCostEncrypted is not written.
	/// </summary>
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
							  System.Runtime.Serialization.StreamingContext context)
	{
		// Values are collected in the writer and stored into info only by AddToInfo at the end of
		// this method.
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(TutorialSCReward);
		writer.Write(DefaultSoftCurrency);
		writer.Write(DefaultHardCurrency);
		writer.Write(DefaultGemsCurrency);
		writer.Write(EnergyMax);
		writer.Write(EnergyRegenPeriod);
		writer.Write(EnergyRegenDelta);
		writer.Write(EnemyGrenadeDamage);
		writer.Write(EnemyGrenadeDamageInCover);
		writer.Write(EnemyGrenadeDamageToTank);
		writer.Write(EnemyGrenadeDamageInCoverToTank);
		writer.Write(EnergyIAPProductId);
		writer.Write(TurnOnEnergy);
		writer.Write(RestoreNowEnergyCostHC);
		// The cast to ICollection<T> makes overload resolution pick the collection Write, which
		// the constructor reads back with ReadArray<T>.
		writer.Write((ICollection<WeaponType>)WeaponTypes);
		writer.Write((ICollection<string>)DefaultWeapons);
		writer.Write((ICollection<string>)FirstRegionWeapons);
		writer.Write((ICollection<string>)WeaponShopGroups);
		writer.Write((ICollection<string>)WeaponNames);
		writer.Write((ICollection<string>)WeaponSaveIds);
		writer.Write((ICollection<string>)WeaponRequirementIcon);
		writer.Write(DefaultArmorId);
		writer.Write(GrenadesAmount);
		writer.Write(RevivesAmount);
		writer.Write(MedkitsAmount);
		writer.Write(InformantAmount);
		writer.Write(AirStrikeAmount);
		writer.Write(AirStrikeSeconds);
		writer.Write(AirStrikeDamage);
		writer.Write(AirStrikeDamageForTutorial);
		writer.Write(DamageReduction);
		writer.Write(MaxHealth);
		writer.Write(MinTutorialHealth);
		writer.Write(MinHealthPercentage);
		writer.Write(ImmortalTimeAfterRevive);
		writer.Write(ContusionDamageThreshold);
		writer.Write(DefaultSway);
		writer.Write(SwayRateX);
		writer.Write(SwayRateY);
		writer.Write(SwayAmplitudeX);
		writer.Write(SwayAmplitudeY);
		writer.Write(TransitionPlayerRotationSpeed);
		writer.Write(TransitionTimeGoGoGo);
		writer.Write(TransitionTimeDutyFree);
		writer.Write(TransitionTimeCameraFlight);
		writer.Write(Mission3DObjectiveSkipDelayTime);
		writer.Write(CompleteFirstWaveInEndlessModeSC);
		writer.Write(DeltaForAdditionalSCNextWaveSC);
		writer.Write(SurrenderingHumanRewardCount);
		writer.Write(SurrenderingHumanRewardType);
		writer.Write(SurrenderingHumanRewardMaxRewardPeople);
		writer.Write(MultikillPeriod);
		writer.Write(MultikillMinEnemies);
		writer.Write(DelayAfterBlockingComplete);
		writer.Write(DelayAfterMissionCompleteRifle);
		writer.Write(DelayAfterMissionCompleteSmg);
		writer.Write(DelayAfterMissionCompleteBazooka);
		writer.Write(DelayAfterMissionCompleteTank);
		writer.Write(DelayAfterDeath);
		writer.Write(DelayResetTarget);
		writer.Write(HealthInMedkit);
		writer.Write(WarningBazookaTime);
		writer.Write(WarningBazookaGlowTime);
		writer.Write(WarningGrenadeTime);
		writer.Write(WarningGrenadeGlowTime);
		writer.Write(WarningMovingTankTime);
		writer.Write(WarningMovingTankGlowTime);
		writer.Write(WarningTankTime);
		writer.Write(WarningTankGlowTime);
		writer.Write(WarningSniperTime);
		writer.Write(WarningSniperGlowTime);
		writer.Write(FirstKillReward);
		writer.Write(SubsequentKillReward);
		writer.Write(KillRewardCap);
		writer.Write(TurnOnTrialPay);
		writer.Write(TurnOnAdColony);
		writer.Write(TurnOnFlurryAds);
		writer.Write(TurnOnMoPub);
		writer.Write(TurnOnPlayHavenPlacements);
		writer.Write(TurnOnSmartPacksLoad);
		writer.Write(VideoAdsRewardAmount);
		writer.Write(ShowGrindButtonAfterCompletingMission);
		// Array fields placed among the scalar fields are written at their own position in the
		// order, and the constructor reads them at that same position.
		writer.Write((ICollection<string>)ShowRateMeDlgAfterCompletingMissions);
		writer.Write(ShowHeroicPopupOnAppStart);
		writer.Write(UnlockFlamethrowerAfterCompletingNumberOfMissions);
		writer.Write((ICollection<string>)UnlockFlamethrowerAfterCompletingMissions);
		writer.Write(UnlockFlamethrowerConditionIsConjunctive);
		writer.Write(LadderWeaponResctictionByRegion);
		writer.Write(DefaultSuitId);
		writer.Write(MaxTutorialArrowShowsNumber);
		// WriteObject is used for the enum so that the constructor can read it with ReadObject and
		// cast it.
		writer.WriteObject(TutorialWeaponToSelect);
		writer.Write(TutorialAirStrikeMission);
		writer.Write(TutorialAirStrikeBlocking);
		writer.Write(TankModelScale);
		writer.Write(TankBarrelLookDistance);
		writer.Write(TankTransitionAppearOffset);
		writer.Write(TankTransitionAppearSpeed);
		writer.Write(TankChangeVPSpeed);
		writer.Write(TankDeathDuration);
		writer.Write(CVALimit);
		writer.Write(CVADelay);
		writer.Write(MoPubDeltaMin);
		writer.Write(MoPubAmountPerDay);
		writer.Write(MoPubSessionNumber);
		writer.Write(ShowHealthBarDuration);
		// The features list is written as a collection and restored with ReadList<FeatureData> in
		// the constructor.
		writer.Write((ICollection<FeatureData>)features);
        // Stores everything written above into info. It comes last so that every field is included
        // in the saved data.
        writer.AddToInfo(info);
	}
}
