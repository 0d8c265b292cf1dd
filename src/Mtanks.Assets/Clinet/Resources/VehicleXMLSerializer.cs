/*
 * Holds one vehicle's configuration as flat public fields that XmlSerializer fills from attributes
 * and arrays, and that the ISerializable pair below round-trips through FastSerializer. The
 * constructor reads values one after another with no keys, so its order and value kinds must match
 * the write order in GetObjectData exactly. The lazy properties regroup the flat fields into a
 * behaviour object, a model object and two weapon objects. Each is built on first access and then
 * cached in a private field. GetDependancies and ArePacksReady ask AssetBundlePacksProvider about
 * the packs for VehicleID and also cache their answers.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

/// <summary>
/// The runtime serializer uses GetObjectData and the (SerializationInfo, StreamingContext)
/// constructor, and neither touches the private cache fields. An instance made by XmlSerializer or
/// by deserialization therefore starts with null caches and false readiness.
/// </summary>
[Serializable]
public class VehicleParameters : ISerializable
{
	/// <summary>
	/// Filled on the first BehaviourParameters get and returned from then on. Flat fields changed
	/// after that first get never reach it.
	/// </summary>
	[NonSerialized]
	private VehicleBehaviourParameters _behaviourParameters;
	[NonSerialized]
	private VehicleModelParameters _modelParameters;
	[NonSerialized]
	private WeaponParameters _gunWeaponParameters;
	[NonSerialized]
	private WeaponParameters _machineGunWeaponParameters;
	/// <summary>
	/// Result of the first GetDependancies call. A null result leaves it null, so the next call
	/// asks the provider again.
	/// </summary>
	[NonSerialized]
	private IList<string> _cachedDependancies;
	/// <summary>
	/// Only a true answer is kept. While it is false, every ArePacksReady call repeats the provider
	/// check.
	/// </summary>
	[NonSerialized]
	private bool _cachedArePacksReady;

	[XmlAttribute("VehicleID")]
	public string VehicleID;
	[XmlAttribute("Region")]
	public string Region;
	/// <summary>
	/// Null when the XML has no Packs element. Use CustomPacks for a value that is never null.
	/// </summary>
	[XmlArray("Packs")]
	public string[] Packs;
	[XmlAttribute("VehicleType")]
	public bool VehicleType;
	[XmlAttribute("Ally")]
	public bool Ally;
	[XmlAttribute("MaxHealth")]
	public float MaxHealth;
	[XmlAttribute("HintUpPosition")]
	public float HintUpPosition;
	[XmlAttribute("Speed")]
	public float Speed;
	[XmlAttribute("TankSpeedYawMax")]
	public float TankSpeedYawMax;
	[XmlAttribute("TankSpeedYaw")]
	public float TankSpeedYaw;
	[XmlAttribute("TankAccelerationYaw")]
	public float TankAccelerationYaw;
	[XmlAttribute("ExplosionModelPath")]
	public string ExplosionModelPath;
	[XmlAttribute("ExplosionDummyTransformName")]
	public string ExplosionDummyTransformName;
	[XmlAttribute("ExplosionUpOffset")]
	public float ExplosionUpOffset;
	[XmlAttribute("ExplosionToCameraOffset")]
	public float ExplosionToCameraOffset;
	[XmlAttribute("ExplosionRadius")]
	public float ExplosionRadius;
	[XmlAttribute("ExplosionDamage")]
	public float ExplosionDamage;
	[XmlAttribute("DelayDestroy")]
	public float DelayDestroy;
	[XmlAttribute("DelayHide")]
	public float DelayHide;
	/// <summary>
	/// Placed among the behaviour fields, but it ends up as GunWeaponParameters.ShotSound, not in
	/// the behaviour object.
	/// </summary>
	[XmlAttribute("GunTankShotSound")]
	public string GunTankShotSound;
	[XmlAttribute("EngineSound")]
	public string EngineSound;
	[XmlAttribute("TreadsSound")]
	public string TreadsSound;
	[XmlAttribute("MinDistanceToPoint")]
	public float MinDistanceToPoint;
	[XmlAttribute("ForceAllyTarget")]
	public bool ForceAllyTarget;
	[XmlArray("BurningEffects")]
	public string[] BurningEffects;
	[XmlArray("BurningDummyTransformNames")]
	public string[] BurningDummyTransformNames;
	/// <summary>
	/// DummyNames, BlockingTypes and SlotTypes are parallel arrays: slot i takes element i from
	/// each. If any is null or their lengths differ, no slots are built at all.
	/// </summary>
	[XmlArray("DummyNames")]
	public string[] DummyNames;
	[XmlArray("BlockingTypes")]
	public EmptySlotBlokingType[] BlockingTypes;
	[XmlArray("SlotTypes")]
	public EVehicleSlotType[] SlotTypes;
	/// <summary>
	/// One value shared by every slot built in BehaviourParameters; slots have no per-slot
	/// animation source.
	/// </summary>
	[XmlAttribute("BaseAnimation")]
	public string BaseAnimation;
	[XmlArray("SteeringControls")]
	public string[] SteeringControls;
	[XmlAttribute("ConstructionTankType")]
	public ConstructionTankType ConstructionTankType;
	[XmlAttribute("ModelPath")]
	public string ModelPath;
	[XmlAttribute("DestroyedModelPath")]
	public string DestroyedModelPath;
	[XmlAttribute("SpeedRotationYaw")]
	public float SpeedRotationYaw;
	[XmlAttribute("SpeedRotationIdleYaw")]
	public float SpeedRotationIdleYaw;
	[XmlAttribute("MachinegunRotationSpeed")]
	public float MachinegunRotationSpeed;
	[XmlAttribute("MaxMachinegunRotationAngle")]
	public int MaxMachinegunRotationAngle;
	[XmlAttribute("TurretName")]
	public string TurretName;
	[XmlAttribute("BarrelName")]
	public string BarrelName;
	[XmlAttribute("MachinegunHorTransformName")]
	public string MachinegunHorTransformName;
	[XmlAttribute("MachinegunVertTransformName")]
	public string MachinegunVertTransformName;
	[XmlAttribute("TrackLeftName")]
	public string TrackLeftName;
	[XmlAttribute("TrackRightName")]
	public string TrackRightName;
	[XmlAttribute("MaterialTrackName")]
	public string MaterialTrackName;
	[XmlAttribute("TrackOffsetOrientation")]
	public TankAnimations.ETrackOffsetOrientation TrackOffsetOrientation;
	[XmlAttribute("ShootBarrel")]
	public string ShootBarrel;
	[XmlAttribute("ShootForward")]
	public string ShootForward;
	[XmlAttribute("ShootForwardRight")]
	public string ShootForwardRight;
	[XmlAttribute("ShootRight")]
	public string ShootRight;
	[XmlAttribute("ShootBackRight")]
	public string ShootBackRight;
	[XmlAttribute("ShootBack")]
	public string ShootBack;
	[XmlAttribute("ShootBackLeft")]
	public string ShootBackLeft;
	[XmlAttribute("ShootLeft")]
	public string ShootLeft;
	[XmlAttribute("ShootForwardLeft")]
	public string ShootForwardLeft;
	[XmlAttribute("CoefAlign")]
	public float CoefAlign;
	[XmlArray("AlignPoints")]
	public Vector3S[] AlignPoints;
	[XmlAttribute("GunWeaponOwner")]
	public WeaponOwner GunWeaponOwner;
	[XmlAttribute("GunMuzzleFlashModelPath")]
	public string GunMuzzleFlashModelPath;
	[XmlAttribute("GunMuzzleFlashScale")]
	public float GunMuzzleFlashScale;
	[XmlAttribute("GunShootingEffectModelPath")]
	public string GunShootingEffectModelPath;
	[XmlAttribute("GunExhaustEffectModelPath")]
	public string GunExhaustEffectModelPath;
	[XmlAttribute("GunWeaponProjectileModelPath")]
	public string GunWeaponProjectileModelPath;
	[XmlAttribute("GunBulletsPerShoot")]
	public int GunBulletsPerShoot;
	[XmlAttribute("GunFireRate")]
	public float GunFireRate;
	[XmlAttribute("GunDamage1")]
	public float GunDamage1;
	[XmlAttribute("GunDamage2")]
	public float GunDamage2;
	[XmlAttribute("GunRange1")]
	public float GunRange1;
	[XmlAttribute("GunRange2")]
	public float GunRange2;
	[XmlAttribute("GunPowerExplosion")]
	public float GunPowerExplosion;
	[XmlAttribute("GunHeadShotCoef")]
	public float GunHeadShotCoef;
	[XmlAttribute("GunFireDummyName")]
	public string GunFireDummyName;
	[XmlAttribute("GunShootingEffectDummyName")]
	public string GunShootingEffectDummyName;
	[XmlAttribute("GunDamageType")]
	public EDamageType GunDamageType;
	/// <summary>
	/// Copied to MachineGunWeaponParameters.ShotSound. In the stream it is written before
	/// MachineGunWeaponOwner, and the reader reads it in that same place.
	/// </summary>
	[XmlAttribute("MachineGunTankShotSound")]
	public string MachineGunTankShotSound;
	[XmlAttribute("MachineGunWeaponOwner")]
	public WeaponOwner MachineGunWeaponOwner;
	[XmlAttribute("MachineGunMuzzleFlashModelPath")]
	public string MachineGunMuzzleFlashModelPath;
	[XmlAttribute("MachineGunMuzzleFlashScale")]
	public float MachineGunMuzzleFlashScale;
	[XmlAttribute("MachineGunShootingEffectModelPath")]
	public string MachineGunShootingEffectModelPath;
	[XmlAttribute("MachineGunExhaustEffectModelPath")]
	public string MachineGunExhaustEffectModelPath;
	[XmlAttribute("MachineGunWeaponProjectileModelPath")]
	public string MachineGunWeaponProjectileModelPath;
	[XmlAttribute("MachineGunBulletsPerShoot")]
	public int MachineGunBulletsPerShoot;
	[XmlAttribute("MachineGunFireRate")]
	public float MachineGunFireRate;
	[XmlAttribute("MachineGunDamage1")]
	public float MachineGunDamage1;
	[XmlAttribute("MachineGunDamage2")]
	public float MachineGunDamage2;
	[XmlAttribute("MachineGunRange1")]
	public float MachineGunRange1;
	[XmlAttribute("MachineGunRange2")]
	public float MachineGunRange2;
	[XmlAttribute("MachineGunPowerExplosion")]
	public float MachineGunPowerExplosion;
	[XmlAttribute("MachineGunHeadShotCoef")]
	public float MachineGunHeadShotCoef;
	[XmlAttribute("MachineGunFireDummyName")]
	public string MachineGunFireDummyName;
	[XmlAttribute("MachineGunShootingEffectDummyName")]
	public string MachineGunShootingEffectDummyName;
	[XmlAttribute("MachineGunDamageType")]
	public EDamageType MachineGunDamageType;
	/// <summary>
	/// The upgrade slot names, together with ignoreToWin, VehicleType, Region and Packs, are not
	/// copied into any grouped parameter object. They are only read from these fields directly.
	/// </summary>
	[XmlAttribute("UpgradeSlotTop")]
	public string UpgradeSlotTop;
	[XmlAttribute("UpgradeSlotFront")]
	public string UpgradeSlotFront;
	[XmlAttribute("UpgradeSlotBack")]
	public string UpgradeSlotBack;
	[XmlAttribute("UpgradeSlotLeft")]
	public string UpgradeSlotLeft;
	[XmlAttribute("UpgradeSlotRight")]
	public string UpgradeSlotRight;
	[XmlAttribute("ignoreToWin")]
	public bool ignoreToWin;
	
	/// <summary>
	/// Deserialization constructor. It takes a reader over the data GetObjectData stored in info
	/// and assigns each field in that method's write order. Adding, removing or retyping a field
	/// means changing both methods at the same position, or every later value is read misaligned.
	/// </summary>
	public VehicleParameters(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader (info);
		VehicleID = reader.ReadString();
		Region = reader.ReadString ();
		Packs = reader.ReadArray<string>();
		VehicleType = reader.ReadBoolean();
		Ally = reader.ReadBoolean();
		MaxHealth = reader.ReadSingle();
		HintUpPosition = reader.ReadSingle();
		Speed = reader.ReadSingle();
		TankSpeedYawMax = reader.ReadSingle();
		TankSpeedYaw = reader.ReadSingle();
		TankAccelerationYaw = reader.ReadSingle();
		ExplosionModelPath = reader.ReadString();
		ExplosionDummyTransformName = reader.ReadString();
		ExplosionUpOffset = reader.ReadSingle();
		ExplosionToCameraOffset = reader.ReadSingle();
		ExplosionRadius = reader.ReadSingle();
		ExplosionDamage = reader.ReadSingle();
		DelayDestroy = reader.ReadSingle();
		DelayHide = reader.ReadSingle();
		GunTankShotSound = reader.ReadString();
		EngineSound = reader.ReadString();
		TreadsSound = reader.ReadString();
		MinDistanceToPoint = reader.ReadSingle();
		ForceAllyTarget = reader.ReadBoolean();
		BurningEffects = reader.ReadArray<string>();
		BurningDummyTransformNames = reader.ReadArray<string>();
		DummyNames = reader.ReadArray<string>();
		BlockingTypes = reader.ReadArray<EmptySlotBlokingType>();
		SlotTypes = reader.ReadArray<EVehicleSlotType>();
		BaseAnimation = reader.ReadString();
		SteeringControls = reader.ReadArray<string>();
		// Enums are written with WriteObject and come back as object. The (int) unboxing cast
		// succeeds only for a boxed int or an int-based enum, and the second cast then gives the
		// target enum.
		ConstructionTankType = (ConstructionTankType)(int)reader.ReadObject();
		ModelPath = reader.ReadString();
		DestroyedModelPath = reader.ReadString();
		SpeedRotationYaw = reader.ReadSingle();
		SpeedRotationIdleYaw = reader.ReadSingle();
		MachinegunRotationSpeed = reader.ReadSingle();
		MaxMachinegunRotationAngle = reader.ReadInt32();
		TurretName = reader.ReadString();
		BarrelName = reader.ReadString();
		MachinegunHorTransformName = reader.ReadString();
		MachinegunVertTransformName = reader.ReadString();
		TrackLeftName = reader.ReadString();
		TrackRightName = reader.ReadString();
		MaterialTrackName = reader.ReadString();
		TrackOffsetOrientation = (TankAnimations.ETrackOffsetOrientation)(int)reader.ReadObject();
		ShootBarrel = reader.ReadString();
		ShootForward = reader.ReadString();
		ShootForwardRight = reader.ReadString();
		ShootRight = reader.ReadString();
		ShootBackRight = reader.ReadString();
		ShootBack = reader.ReadString();
		ShootBackLeft = reader.ReadString();
		ShootLeft = reader.ReadString();
		ShootForwardLeft = reader.ReadString();
		CoefAlign = reader.ReadSingle();
		AlignPoints = reader.ReadArray<Vector3S>();
		GunWeaponOwner = (WeaponOwner)(int)reader.ReadObject();
		GunMuzzleFlashModelPath = reader.ReadString();
		GunMuzzleFlashScale = reader.ReadSingle();
		GunShootingEffectModelPath = reader.ReadString();
		GunExhaustEffectModelPath = reader.ReadString();
		GunWeaponProjectileModelPath = reader.ReadString();
		GunBulletsPerShoot = reader.ReadInt32();
		GunFireRate = reader.ReadSingle();
		GunDamage1 = reader.ReadSingle();
		GunDamage2 = reader.ReadSingle();
		GunRange1 = reader.ReadSingle();
		GunRange2 = reader.ReadSingle();
		GunPowerExplosion = reader.ReadSingle();
		GunHeadShotCoef = reader.ReadSingle();
		GunFireDummyName = reader.ReadString();
		GunShootingEffectDummyName = reader.ReadString();
		GunDamageType = (EDamageType)(int)reader.ReadObject();
		MachineGunTankShotSound = reader.ReadString();
		MachineGunWeaponOwner = (WeaponOwner)(int)reader.ReadObject();
		MachineGunMuzzleFlashModelPath = reader.ReadString();
		MachineGunMuzzleFlashScale = reader.ReadSingle();
		MachineGunShootingEffectModelPath = reader.ReadString();
		MachineGunExhaustEffectModelPath = reader.ReadString();
		MachineGunWeaponProjectileModelPath = reader.ReadString();
		MachineGunBulletsPerShoot = reader.ReadInt32();
		MachineGunFireRate = reader.ReadSingle();
		MachineGunDamage1 = reader.ReadSingle();
		MachineGunDamage2 = reader.ReadSingle();
		MachineGunRange1 = reader.ReadSingle();
		MachineGunRange2 = reader.ReadSingle();
		MachineGunPowerExplosion = reader.ReadSingle();
		MachineGunHeadShotCoef = reader.ReadSingle();
		MachineGunFireDummyName = reader.ReadString();
		MachineGunShootingEffectDummyName = reader.ReadString();
		MachineGunDamageType = (EDamageType)(int)reader.ReadObject();
		UpgradeSlotTop = reader.ReadString();
		UpgradeSlotFront = reader.ReadString();
		UpgradeSlotBack = reader.ReadString();
		UpgradeSlotLeft = reader.ReadString();
		UpgradeSlotRight = reader.ReadString();
		ignoreToWin = reader.ReadBoolean();
	}

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor. Every field keeps its default until
	/// the XML values are assigned.
	/// </summary>
	public VehicleParameters()
	{
	}

	/// <summary>
	/// Builds the behaviour view on first get and then returns the same instance. A caller that
	/// edits it changes what every later caller sees; use its Clone for a private copy. VehicleID,
	/// Region and Packs on the result are never set here and stay at their defaults.
	/// </summary>
	public VehicleBehaviourParameters BehaviourParameters
	{
		get
		{
			if (_behaviourParameters == null)
			{
				_behaviourParameters = new VehicleBehaviourParameters();
				_behaviourParameters.MaxHealth = MaxHealth;
				_behaviourParameters.Ally = Ally;
				_behaviourParameters.HintUpPosition = HintUpPosition;
				_behaviourParameters.Speed = Speed;
				_behaviourParameters.TankSpeedYawMax = TankSpeedYawMax;
				_behaviourParameters.TankSpeedYaw = TankSpeedYaw;
				_behaviourParameters.TankAccelerationYaw = TankAccelerationYaw;
				_behaviourParameters.ExplosionModelPath = ExplosionModelPath;
				_behaviourParameters.ExplosionDummyTransformName = ExplosionDummyTransformName;
				_behaviourParameters.ExplosionUpOffset = ExplosionUpOffset;
				_behaviourParameters.ExplosionToCameraOffset = ExplosionToCameraOffset;
				_behaviourParameters.ExplosionRadius = ExplosionRadius;
				_behaviourParameters.ExplosionDamage = ExplosionDamage;
				_behaviourParameters.EngineSound = EngineSound;
				_behaviourParameters.TreadsSound = TreadsSound;
				_behaviourParameters.MinDistToPoint = MinDistanceToPoint;
				_behaviourParameters.ForceAllyTarget = ForceAllyTarget;
				_behaviourParameters.DelayDestroy = DelayDestroy;
				_behaviourParameters.DelayHide = DelayHide;
				
				// The list is always created, so consumers get an empty list rather than null when
				// the array is missing or empty.
				_behaviourParameters.BurningEffects = new List<string>();
				if (BurningEffects != null && BurningEffects.Length > 0)
				{
					LangUtils.AddArray<string>(_behaviourParameters.BurningEffects, BurningEffects);
				} 
				
				_behaviourParameters.BurningDummyTransformNames = new List<string>();
				if (BurningDummyTransformNames != null && BurningDummyTransformNames.Length > 0)
				{
					LangUtils.AddArray<string>(_behaviourParameters.BurningDummyTransformNames, BurningDummyTransformNames);
				}
				
				// Example: with 3 dummy names, 3 blocking types and 2 slot types the length check
				// fails, and HumanSlots stays an empty list with no error raised.
				_behaviourParameters.HumanSlots = new List<VehicleSlot>();
				if (DummyNames != null && 
					BlockingTypes != null && 
					SlotTypes != null &&
					DummyNames.Length == BlockingTypes.Length &&
					DummyNames.Length == SlotTypes.Length)
				{
					// The length is taken from DummyNames; the check above has already made it
					// equal to the other two arrays' lengths.
					int length = DummyNames.Length;
					for (int i = 0; i < length; i++) 
					{
						VehicleSlot vehicleSlot = new VehicleSlot();
						vehicleSlot.DummyName = DummyNames[i];
						vehicleSlot.BlockingType = BlockingTypes[i];
						vehicleSlot.SlotType = SlotTypes[i];
						vehicleSlot.BaseAnimation = BaseAnimation;
						_behaviourParameters.HumanSlots.Add(vehicleSlot);
					}
				}

				_behaviourParameters.ConstructionTankType = ConstructionTankType;
			}
			return _behaviourParameters;
		}
	}
	
	/// <summary>
	/// Builds the model view on first get and caches it, so later changes to the model fields are
	/// not reflected in it.
	/// </summary>
	public VehicleModelParameters ModelParameters
	{
		get
		{
			if (_modelParameters == null)
			{
				_modelParameters = new VehicleModelParameters();
				_modelParameters.ModelPath = ModelPath;
				_modelParameters.DestroyedModelPath = DestroyedModelPath;
				_modelParameters.SpeedRotationYaw = SpeedRotationYaw;
				_modelParameters.SpeedRotationIdleYaw = SpeedRotationIdleYaw;
				_modelParameters.MachinegunRotationSpeed = MachinegunRotationSpeed;
				_modelParameters.MaxMachinegunRotationAngle = MaxMachinegunRotationAngle;
				// Always a new empty list; no field of this class feeds collider names into it.
				_modelParameters.ColliderNames = new List<string>();
				_modelParameters.TurretName = TurretName;
				_modelParameters.BarrelName = BarrelName;
				_modelParameters.MachinegunHorTransformName = MachinegunHorTransformName;
				_modelParameters.MachinegunVertTransformName = MachinegunVertTransformName;
				_modelParameters.TrackLeftName = TrackLeftName;
				_modelParameters.TrackRightName = TrackRightName;
				_modelParameters.MaterialTrackName = MaterialTrackName;
				_modelParameters.TrackOffsetOrientation = TrackOffsetOrientation;
				_modelParameters.ShootBarrel = ShootBarrel;
				_modelParameters.ShootForward = ShootForward;
				_modelParameters.ShootForwardRight = ShootForwardRight;
				_modelParameters.ShootRight = ShootRight;
				_modelParameters.ShootBackRight = ShootBackRight;
				_modelParameters.ShootBack = ShootBack;
				_modelParameters.ShootBackLeft = ShootBackLeft;
				_modelParameters.ShootLeft = ShootLeft;
				_modelParameters.ShootForwardLeft = ShootForwardLeft;
				_modelParameters.CoefAlign = CoefAlign;
				// The array is assigned by reference, so the model object and this instance share
				// it and edits to its elements show in both.
				_modelParameters.AlignPoints = AlignPoints;
				
				
				// Unlike AlignPoints, steering controls are copied into a new list. It is empty
				// when the array is null or has no elements.
				_modelParameters.SteeringControls = new List<string>();
				if (SteeringControls != null && SteeringControls.Length > 0)
				{
					LangUtils.AddArray<string>(_modelParameters.SteeringControls, SteeringControls);
				}
			}
			return _modelParameters;
		}
	}
	
	/// <summary>
	/// Maps the Gun-prefixed fields onto a WeaponParameters on first get. The result is cached, so
	/// it is the same object on every later call.
	/// </summary>
	public WeaponParameters GunWeaponParameters
	{
		get
		{
			if (_gunWeaponParameters == null)
			{
				_gunWeaponParameters = new WeaponParameters();
				_gunWeaponParameters.WeaponOwner = GunWeaponOwner;
				_gunWeaponParameters.MuzzleFlashModelPath = GunMuzzleFlashModelPath;
				_gunWeaponParameters.MuzzleFlashScale = GunMuzzleFlashScale;
				_gunWeaponParameters.ShootingEffectModelPath = GunShootingEffectModelPath;
				_gunWeaponParameters.ExhaustEffectModelPath = GunExhaustEffectModelPath;
				_gunWeaponParameters.WeaponProjectileModelPath = GunWeaponProjectileModelPath;
				_gunWeaponParameters.BulletsPerShoot = GunBulletsPerShoot;
				_gunWeaponParameters.FireRate = GunFireRate;
				_gunWeaponParameters.Damage1 = GunDamage1;
				_gunWeaponParameters.Damage2 = GunDamage2;
				_gunWeaponParameters.Range1 = GunRange1;
				_gunWeaponParameters.Range2 = GunRange2;
				_gunWeaponParameters.PowerExplosion = GunPowerExplosion;
				_gunWeaponParameters.HeadShotCoef = GunHeadShotCoef;
				_gunWeaponParameters.FireDummyName = GunFireDummyName;
				_gunWeaponParameters.ShootingEffectDummyName = GunShootingEffectDummyName;
				// The shot sound comes from GunTankShotSound, the one gun value whose field name
				// does not start with "Gun".
				_gunWeaponParameters.ShotSound = GunTankShotSound;
				_gunWeaponParameters.DamageType = GunDamageType;
			}
			return _gunWeaponParameters;
		}
	}
	
	/// <summary>
	/// Same mapping as GunWeaponParameters, but from the MachineGun-prefixed fields, into a
	/// separate cached instance.
	/// </summary>
	public WeaponParameters MachineGunWeaponParameters
	{
		get
		{
			if (_machineGunWeaponParameters == null)
			{
				_machineGunWeaponParameters = new WeaponParameters();
				_machineGunWeaponParameters.WeaponOwner = MachineGunWeaponOwner;
				_machineGunWeaponParameters.MuzzleFlashModelPath = MachineGunMuzzleFlashModelPath;
				_machineGunWeaponParameters.MuzzleFlashScale = MachineGunMuzzleFlashScale;
				_machineGunWeaponParameters.ShootingEffectModelPath = MachineGunShootingEffectModelPath;
				_machineGunWeaponParameters.ExhaustEffectModelPath = MachineGunExhaustEffectModelPath;
				_machineGunWeaponParameters.WeaponProjectileModelPath = MachineGunWeaponProjectileModelPath;
				_machineGunWeaponParameters.BulletsPerShoot = MachineGunBulletsPerShoot;
				_machineGunWeaponParameters.FireRate = MachineGunFireRate;
				_machineGunWeaponParameters.Damage1 = MachineGunDamage1;
				_machineGunWeaponParameters.Damage2 = MachineGunDamage2;
				_machineGunWeaponParameters.Range1 = MachineGunRange1;
				_machineGunWeaponParameters.Range2 = MachineGunRange2;
				_machineGunWeaponParameters.PowerExplosion = MachineGunPowerExplosion;
				_machineGunWeaponParameters.HeadShotCoef = MachineGunHeadShotCoef;
				_machineGunWeaponParameters.FireDummyName = MachineGunFireDummyName;
				_machineGunWeaponParameters.ShootingEffectDummyName = MachineGunShootingEffectDummyName;
				_machineGunWeaponParameters.ShotSound = MachineGunTankShotSound;
				_machineGunWeaponParameters.DamageType = MachineGunDamageType;
			}
			
			return _machineGunWeaponParameters;
		}
	}

	/// <summary>
	/// Asks the provider for every pack that VehicleID needs and keeps the returned list itself,
	/// not a copy. A VehicleID set after the first call has no effect on the cached answer.
	/// </summary>
	public IList<string> GetDependancies()
	{
		if (_cachedDependancies == null)
		{
			_cachedDependancies = AssetBundlePacksProvider.GetAllPacksForEntity(VehicleID);
		}
		return _cachedDependancies;
	}

	/// <summary>
	/// Resolves the dependency list to pack URLs and asks whether all of them are loaded. Once the
	/// answer is true it is kept and no more calls are made. While it is false, each call does the
	/// full lookup again.
	/// </summary>
	public bool ArePacksReady()
	{
		if (!_cachedArePacksReady)
		{
			_cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(GetDependancies()));
		}
		return _cachedArePacksReady;
	}

	/// <summary>
	/// Excluded from XML. Returns Packs, or a shared zero-length array when Packs is null, so
	/// callers can iterate over it without a null check.
	/// </summary>
	[XmlIgnoreAttribute]
	public string[] CustomPacks
	{
		get
		{
			return Packs ?? _emptyPacks;
		}
	}

	/// <summary>
	/// One zero-length array shared by all instances; since it has no elements, sharing it cannot
	/// leak writes.
	/// </summary>
	private static string[] _emptyPacks = new string[0];

	/// <summary>
	/// Behaviour-side values, filled by VehicleParameters.BehaviourParameters. Its VehicleID,
	/// Region and Packs fields are not set by that property.
	/// </summary>
	public class VehicleBehaviourParameters
	{
		public string VehicleID;
		public string Region;
		public List<string> Packs;
		public bool Ally;
		public float MaxHealth;
		public float HintUpPosition;
		public float Speed;
		public float TankSpeedYawMax;
		public float TankSpeedYaw;
		public float TankAccelerationYaw;
		public string ExplosionModelPath;
		public string ExplosionDummyTransformName;
		public float ExplosionUpOffset;
		public float ExplosionToCameraOffset;
		public float ExplosionRadius;
		public float ExplosionDamage;
		public float DelayDestroy;
		public float DelayHide;
		public string EngineSound;
		public string TreadsSound;
		public float MinDistToPoint;
		public bool ForceAllyTarget;
		public List<string> BurningEffects;
		public List<string> BurningDummyTransformNames;
		public List<VehicleSlot> HumanSlots;
		public ConstructionTankType ConstructionTankType;

		public VehicleBehaviourParameters(){}
		
		/// <summary>
		/// MemberwiseClone copies the fields shallowly. HumanSlots is then replaced with a new list
		/// of cloned slots, so slot edits on the copy leave the source alone. BurningEffects and
		/// BurningDummyTransformNames are still the same list objects in both. HumanSlots must not
		/// be null, which holds for objects built by BehaviourParameters.
		/// </summary>
		public VehicleBehaviourParameters Clone()
		{
			VehicleBehaviourParameters result = (VehicleBehaviourParameters)this.MemberwiseClone();
			
			List<VehicleSlot> tVehicleSlots = new List<VehicleSlot>();
			for (int i = 0; i < result.HumanSlots.Count; i++) 
			{
				tVehicleSlots.Add( result.HumanSlots[i].Clone() );
			}
			result.HumanSlots = tVehicleSlots;
			return result;
		}
	}
	
	/// <summary>
	/// Model and rig names, filled by VehicleParameters.ModelParameters. AlignPoints here is the
	/// same array as in the source object.
	/// </summary>
	public class VehicleModelParameters
	{
		public string ModelPath;
		public string DestroyedModelPath;
		public float SpeedRotationYaw;
		public float SpeedRotationIdleYaw;
		public float MachinegunRotationSpeed;
		public int MaxMachinegunRotationAngle;
		public List<string> ColliderNames;
		public string TurretName;
		public string BarrelName;
		public string MachinegunHorTransformName;
		public string MachinegunVertTransformName;
		public string TrackLeftName;
		public string TrackRightName;
		public string MaterialTrackName;
		public TankAnimations.ETrackOffsetOrientation TrackOffsetOrientation;
		public string ShootBarrel;
		public string ShootForward;
		public string ShootForwardRight;
		public string ShootRight;
		public string ShootBackRight;
		public string ShootBack;
		public string ShootBackLeft;
		public string ShootLeft;
		public string ShootForwardLeft;
		public float CoefAlign;
		public Vector3S[] AlignPoints;
		public List<string> SteeringControls;
	}
	
	/// <summary>
	/// One weapon's settings; the class is used for both the gun and the machine gun, with values
	/// mapped from the matching field prefix.
	/// </summary>
	public class WeaponParameters
	{
		public string ShotSound;
		public WeaponOwner WeaponOwner;
		public string MuzzleFlashModelPath;
		public float MuzzleFlashScale;
		public string ShootingEffectModelPath;
		public string ExhaustEffectModelPath;
		public string WeaponProjectileModelPath;
		public int BulletsPerShoot;
		public float FireRate;
		public float Damage1;
		public float Damage2;
		public float Range1;
		public float Range2;
		public float PowerExplosion;
		public float HeadShotCoef;
		public string FireDummyName;
		public string ShootingEffectDummyName;
		public EDamageType DamageType;
	}

	/// <summary>
	/// Shallow copy: arrays are shared, and so are any grouped objects or dependency lists already
	/// cached. If BehaviourParameters was read before cloning, the clone returns that same cached
	/// instance even after its own flat fields are changed.
	/// </summary>
	public VehicleParameters Clone()
	{
		return (VehicleParameters)MemberwiseClone();
	}

	/// <summary>
	/// Writes every serialized field through a FastSerializer writer in a fixed order, then stores
	/// the result in info. The deserialization constructor reads the values back in this same
	/// order. Enums go through WriteObject to match the ReadObject calls there. Cached objects are
	/// not written.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write (VehicleID);
		writer.Write (Region);
		writer.Write (Packs);
		writer.Write (VehicleType);
		writer.Write (Ally);
		writer.Write (MaxHealth);
		writer.Write (HintUpPosition);
		writer.Write (Speed);
		writer.Write (TankSpeedYawMax);
		writer.Write (TankSpeedYaw);
		writer.Write (TankAccelerationYaw);
		writer.Write (ExplosionModelPath);
		writer.Write(ExplosionDummyTransformName);
		writer.Write (ExplosionUpOffset);
		writer.Write (ExplosionToCameraOffset);
		writer.Write (ExplosionRadius);
		writer.Write (ExplosionDamage);
		writer.Write (DelayDestroy);
		writer.Write (DelayHide);
		writer.Write (GunTankShotSound);
		writer.Write (EngineSound);
		writer.Write (TreadsSound);
		writer.Write (MinDistanceToPoint);
		writer.Write (ForceAllyTarget);
		writer.Write (BurningEffects);
		writer.Write(BurningDummyTransformNames);
		writer.Write (DummyNames);
		writer.Write (BlockingTypes);
		writer.Write (SlotTypes);
		writer.Write (BaseAnimation);
		writer.Write (SteeringControls);
		writer.WriteObject (ConstructionTankType);
		writer.Write (ModelPath);
		writer.Write(DestroyedModelPath);
		writer.Write (SpeedRotationYaw);
		writer.Write (SpeedRotationIdleYaw);
		writer.Write (MachinegunRotationSpeed);
		writer.Write (MaxMachinegunRotationAngle);
		writer.Write (TurretName);
		writer.Write (BarrelName);
		writer.Write (MachinegunHorTransformName);
		writer.Write (MachinegunVertTransformName);
		writer.Write (TrackLeftName);
		writer.Write (TrackRightName);
		writer.Write (MaterialTrackName);
		writer.WriteObject (TrackOffsetOrientation);
		writer.Write (ShootBarrel);
		writer.Write (ShootForward);
		writer.Write (ShootForwardRight);
		writer.Write (ShootRight);
		writer.Write (ShootBackRight);
		writer.Write (ShootBack);
		writer.Write (ShootBackLeft);
		writer.Write (ShootLeft);
		writer.Write (ShootForwardLeft);
		writer.Write (CoefAlign);
		writer.Write (AlignPoints);
		writer.WriteObject (GunWeaponOwner);
		writer.Write (GunMuzzleFlashModelPath);
		writer.Write (GunMuzzleFlashScale);
		writer.Write (GunShootingEffectModelPath);
		writer.Write (GunExhaustEffectModelPath);
		writer.Write (GunWeaponProjectileModelPath);
		writer.Write (GunBulletsPerShoot);
		writer.Write (GunFireRate);
		writer.Write (GunDamage1);
		writer.Write (GunDamage2);
		writer.Write (GunRange1);
		writer.Write (GunRange2);
		writer.Write (GunPowerExplosion);
		writer.Write (GunHeadShotCoef);
		writer.Write (GunFireDummyName);
		writer.Write (GunShootingEffectDummyName);
		writer.WriteObject (GunDamageType);
		writer.Write (MachineGunTankShotSound);
		writer.WriteObject (MachineGunWeaponOwner);
		writer.Write (MachineGunMuzzleFlashModelPath);
		writer.Write (MachineGunMuzzleFlashScale);
		writer.Write (MachineGunShootingEffectModelPath);
		writer.Write (MachineGunExhaustEffectModelPath);
		writer.Write (MachineGunWeaponProjectileModelPath);
		writer.Write (MachineGunBulletsPerShoot);
		writer.Write (MachineGunFireRate);
		writer.Write (MachineGunDamage1);
		writer.Write (MachineGunDamage2);
		writer.Write (MachineGunRange1);
		writer.Write (MachineGunRange2);
		writer.Write (MachineGunPowerExplosion);
		writer.Write (MachineGunHeadShotCoef);
		writer.Write (MachineGunFireDummyName);
		writer.Write (MachineGunShootingEffectDummyName);
		writer.WriteObject (MachineGunDamageType);
		writer.Write (UpgradeSlotTop);
		writer.Write (UpgradeSlotFront);
		writer.Write (UpgradeSlotBack);
		writer.Write (UpgradeSlotLeft);
		writer.Write (UpgradeSlotRight);
		writer.Write (ignoreToWin);
		// Hands the written values to info, which the deserialization constructor later passes to
		// SerializationReader.GetReader.
		writer.AddToInfo (info);
	}
}
