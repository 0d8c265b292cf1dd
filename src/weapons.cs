/*
 * Describes one weapon's shop, display, ballistics, recoil and asset settings, mapped from XML and
 * also carried through FastSerializer by a hand-written ISerializable pair whose write and read
 * sequences must match field for field. WeaponData adds lazily cached lookups for its asset-bundle
 * pack dependencies, their load state and its region flag, and none of these caches are written
 * out. WeaponAccuracy holds the spread-angle settings nested in each WeaponData and follows the
 * same pairing.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class WeaponData : ISerializable {
  /// <summary>
  /// Pack names that AssetBundlePacksProvider lists for this id, filled on the first
  /// GetDependancies call. GetObjectData does not write this field, so a deserialized instance
  /// starts with null and fetches the list again.
  /// </summary>
  [NonSerialized]
  IList<string> _cachedDependancies;

  /// <summary>
  /// Stores only a true result from ArePacksReady, because a false result leaves it unset and the
  /// next call checks the provider again.
  /// </summary>
  [NonSerialized]
  bool _cachedArePacksReady;

  // Field Definitions
  [XmlAttribute("upgradeTreeId")] public string upgradeTreeId;
  [XmlAttribute("id")] public string id;
  /// <summary>
  /// Pack names kept as a packs element with one child per name. The field is null when the XML has
  /// none, and CustomPacks hides that from callers.
  /// </summary>
  [XmlArray("packs")] public string[] packs;
  [XmlAttribute("shootingParameters")] public string shootingParameters;
  [XmlAttribute("nameId")] public string nameId;
  [XmlAttribute("shopClass")] public string shopClass;
  [XmlAttribute("shopGroup")] public string shopGroup;
  [XmlAttribute("currency")] public string currency;
  [XmlAttribute("price")] public int price;
  [XmlAttribute("currency2")] public string currency2;
  [XmlAttribute("price2")] public int price2;
  /// <summary>
  /// Nullable so that a missing order stays distinct from zero. It is written with WriteObject and
  /// cast back to int?, so a null value survives the binary round trip.
  /// </summary>
  [XmlAttribute("order")] public int? order;
  [XmlAttribute("visible")] public string visible;
  [XmlAttribute("guiPower")] public int guiPower;
  [XmlAttribute("guiDamage")] public int guiDamage;
  [XmlAttribute("guiRecoil")] public int guiRecoil;
  [XmlAttribute("guiClipSize")] public int guiClipSize;
  [XmlAttribute("guiZoom")] public float guiZoom;
  [XmlAttribute("guiSway")] public int guiSway;
  [XmlAttribute("guiFireRate")] public int guiFireRate;
  [XmlAttribute("guiProjectileSpeed")] public int guiProjectileSpeed;
  [XmlAttribute("guiRadius")] public int guiRadius;
  [XmlAttribute("guiPos")] public string guiPos;
  [XmlAttribute("guiRot")] public string guiRot;
  [XmlAttribute("gripType")] public GripWeaponType gripType;
  [XmlAttribute("type")] public WeaponType type;
  [XmlAttribute("clipSize")] public int clipSize;
  [XmlAttribute("reloadSpeed")] public float reloadSpeed;
  [XmlAttribute("spawnProjectileFromCamera")] public bool spawnProjectileFromCamera;
  [XmlAttribute("weightDifficulty")] public float weightDifficulty;
  [XmlAttribute("phoneFOVInScope")] public float phoneFOVInScope;
  [XmlAttribute("tabletFOVInScope")] public float tabletFOVInScope;
  [XmlAttribute("phoneFOVInZoomedScope")] public float phoneFOVInZoomedScope;
  [XmlAttribute("tabletFOVInZoomedScope")] public float tabletFOVInZoomedScope;
  [XmlAttribute("minZoomNumber")] public int minZoomNumber;
  [XmlAttribute("maxZoomNumber")] public int maxZoomNumber;
  [XmlAttribute("range1")] public float range1;
  [XmlAttribute("range2")] public float range2;
  [XmlAttribute("damage1")] public float damage1;
  [XmlAttribute("damage2")] public float damage2;
  [XmlAttribute("fireRate")] public int fireRate;
  [XmlAttribute("headShotCoef")] public float headShotCoef;
  [XmlAttribute("sway")] public float sway;
  /// <summary>
  /// Has no XmlAttribute, so the XML serializer maps this class-typed field as a nested element
  /// rather than an attribute. The binary form stores it with WriteObject.
  /// </summary>
  public WeaponAccuracy weaponAccuracy;
  [XmlAttribute("distortSpeed")] public float distortSpeed;
  [XmlAttribute("isAutomatic")] public bool isAutomatic;
  [XmlAttribute("isLoopedAnimation")] public bool isLoopedAnimation;
  [XmlAttribute("damageType")] public EDamageType damageType;
  [XmlAttribute("bulletsPerShoot")] public int bulletsPerShoot;
  [XmlAttribute("hidePlayerInScope")] public bool hidePlayerInScope;
  [XmlAttribute("projectileSpeedCoef")] public float projectileSpeedCoef;
  [XmlAttribute("breathDuration")] public float breathDuration;
  [XmlAttribute("swayMod")] public float swayMod;
  [XmlAttribute("firstRegion")] public int firstRegion;
  [XmlAttribute("lastRegion")] public int lastRegion;
  [XmlAttribute("firstShowRegion")] public string firstShowRegion;
  [XmlAttribute("lastShowRegion")] public string lastShowRegion;
  [XmlAttribute("recoilAnimationType")] public ERecoilAnimationType recoilAnimationType;
  [XmlAttribute("recoilRate")] public float recoilRate;
  [XmlAttribute("recoilHipPitch")] public float recoilHipPitch;
  [XmlAttribute("recoilHipYaw")] public float recoilHipYaw;
  [XmlAttribute("recoilZoomPitch")] public float recoilZoomPitch;
  [XmlAttribute("recoilZoomYaw")] public float recoilZoomYaw;
  [XmlAttribute("reloadType")] public ReloadingType reloadType;
  [XmlAttribute("embeddedProjectile")] public string embeddedProjectile;
  [XmlAttribute("weaponModelPath")] public string weaponModelPath;
  [XmlAttribute("destroyedModelPath")] public string destroyedModelPath;
  [XmlAttribute("shopModelCameraPath")] public string shopModelCameraPath;
  [XmlAttribute("projectileModelPath")] public string projectileModelPath;
  [XmlAttribute("muzzleFlashModelPath")] public string muzzleFlashModelPath;
  [XmlAttribute("muzzleFlashScale")] public float muzzleFlashScale;
  [XmlAttribute("shootingEffectModelPath")] public string shootingEffectModelPath;
  [XmlAttribute("exhaustEffectModelPath")] public string exhaustEffectModelPath;
  [XmlAttribute("crosshairModelPath")] public string crosshairModelPath;
  [XmlAttribute("scopeModelPath")] public string scopeModelPath;
  [XmlAttribute("shootSoundName")] public string shootSoundName;
  [XmlAttribute("reloadSoundName")] public string reloadSoundName;
  [XmlAttribute("distortSound")] public string distortSound;
  [XmlAttribute("fireDummyName")] public string fireDummyName;
  [XmlAttribute("shootingEffectDummyName")] public string shootingEffectDummyName;
  [XmlAttribute("exhaustDummyName")] public string exhaustDummyName;
  [XmlAttribute("exhaustEffectDummyName")] public string exhaustEffectDummyName;
  [XmlAttribute("badgeId")] public string badgeId;
  [XmlAttribute("badgeColor")] public string badgeColor;
  [XmlAttribute("oldID")] public string oldID;
  [XmlAttribute("flagID")] public string flagID;
  /// <summary>
  /// Optional nested data. GetAdditionalWeaponData chooses between this and weaponTeslaData.
  /// </summary>
  public WeaponFlameData weaponFlameData;
  [XmlAttribute("shopIconPath")] public string shopIconPath;
  [XmlAttribute("delayAfterStopShooting")] public float delayAfterStopShooting;
  [XmlAttribute("indirectPurchaseID")] public string indirectPurchaseID;
  [XmlAttribute("goldenBorder")] public string goldenBorder;
  public WeaponTeslaData weaponTeslaData;

  /// <summary>
  /// Deserialization constructor: each read takes the next value in the stream with no field name,
  /// so the order must match GetObjectData exactly. Adding, removing or reordering a field means
  /// changing both methods together, or every later field is read from the wrong place.
  /// </summary>
  public WeaponData(SerializationInfo info, StreamingContext context) {
    var r = FastSerializer.SerializationReader.GetReader(info);
    upgradeTreeId = r.ReadString();
    id = r.ReadString();
    packs = r.ReadArray<string>();
    shootingParameters = r.ReadString();
    nameId = r.ReadString();
    shopClass = r.ReadString();
    shopGroup = r.ReadString();
    currency = r.ReadString();
    price = r.ReadInt32();
    currency2 = r.ReadString();
    price2 = r.ReadInt32();
    // The cast to int? accepts a null object, so an order written as null comes back as null.
    order = (int?) r.ReadObject();
    visible = r.ReadString();
    guiPower = r.ReadInt32();
    guiDamage = r.ReadInt32();
    guiRecoil = r.ReadInt32();
    guiClipSize = r.ReadInt32();
    guiZoom = r.ReadSingle();
    guiSway = r.ReadInt32();
    guiFireRate = r.ReadInt32();
    guiProjectileSpeed = r.ReadInt32();
    guiRadius = r.ReadInt32();
    guiPos = r.ReadString();
    guiRot = r.ReadString();
    // Enums are written with WriteObject, so each one comes back as an object that is unboxed to
    // int and then cast to the enum. That unboxing expects the stored value to be int-compatible.
    gripType = (GripWeaponType) (int) r.ReadObject();
    type = (WeaponType) (int) r.ReadObject();
    clipSize = r.ReadInt32();
    reloadSpeed = r.ReadSingle();
    spawnProjectileFromCamera = r.ReadBoolean();
    weightDifficulty = r.ReadSingle();
    phoneFOVInScope = r.ReadSingle();
    tabletFOVInScope = r.ReadSingle();
    phoneFOVInZoomedScope = r.ReadSingle();
    tabletFOVInZoomedScope = r.ReadSingle();
    minZoomNumber = r.ReadInt32();
    maxZoomNumber = r.ReadInt32();
    range1 = r.ReadSingle();
    range2 = r.ReadSingle();
    damage1 = r.ReadSingle();
    damage2 = r.ReadSingle();
    fireRate = r.ReadInt32();
    headShotCoef = r.ReadSingle();
    sway = r.ReadSingle();
    // Nested objects come back through ReadObject followed by a cast to their type, matching the
    // WriteObject calls on the writing side.
    weaponAccuracy = (WeaponAccuracy) r.ReadObject();
    distortSpeed = r.ReadSingle();
    isAutomatic = r.ReadBoolean();
    isLoopedAnimation = r.ReadBoolean();
    damageType = (EDamageType) (int) r.ReadObject();
    bulletsPerShoot = r.ReadInt32();
    hidePlayerInScope = r.ReadBoolean();
    projectileSpeedCoef = r.ReadSingle();
    breathDuration = r.ReadSingle();
    swayMod = r.ReadSingle();
    firstRegion = r.ReadInt32();
    lastRegion = r.ReadInt32();
    firstShowRegion = r.ReadString();
    lastShowRegion = r.ReadString();
    recoilAnimationType = (ERecoilAnimationType) (int) r.ReadObject();
    recoilRate = r.ReadSingle();
    recoilHipPitch = r.ReadSingle();
    recoilHipYaw = r.ReadSingle();
    recoilZoomPitch = r.ReadSingle();
    recoilZoomYaw = r.ReadSingle();
    reloadType = (ReloadingType) (int) r.ReadObject();
    embeddedProjectile = r.ReadString();
    weaponModelPath = r.ReadString();
    destroyedModelPath = r.ReadString();
    shopModelCameraPath = r.ReadString();
    projectileModelPath = r.ReadString();
    muzzleFlashModelPath = r.ReadString();
    muzzleFlashScale = r.ReadSingle();
    shootingEffectModelPath = r.ReadString();
    exhaustEffectModelPath = r.ReadString();
    crosshairModelPath = r.ReadString();
    scopeModelPath = r.ReadString();
    shootSoundName = r.ReadString();
    reloadSoundName = r.ReadString();
    distortSound = r.ReadString();
    fireDummyName = r.ReadString();
    shootingEffectDummyName = r.ReadString();
    exhaustDummyName = r.ReadString();
    exhaustEffectDummyName = r.ReadString();
    badgeId = r.ReadString();
    badgeColor = r.ReadString();
    oldID = r.ReadString();
    flagID = r.ReadString();
    weaponFlameData = (WeaponFlameData) r.ReadObject();
    shopIconPath = r.ReadString();
    delayAfterStopShooting = r.ReadSingle();
    indirectPurchaseID = r.ReadString();
    goldenBorder = r.ReadString();
    weaponTeslaData = (WeaponTeslaData) r.ReadObject();
  }

  /// <summary>
  /// Parameterless constructor needed by the XML serializer. It leaves every field at its default.
  /// </summary>
  public WeaponData() {
  }

  /// <summary>
  /// Zero-length array shared by all instances, returned by CustomPacks when packs is null so that
  /// no array is allocated on each call.
  /// </summary>
  readonly static string[] _emptyPacks = new string[0];

  /// <summary>
  /// Never null: for a weapon with no packs this returns the shared empty array, so callers can
  /// loop over it directly. XmlIgnore keeps this derived view out of the XML.
  /// </summary>
  [XmlIgnore]
  public string[] CustomPacks {
    get {
      return packs ?? _emptyPacks;
    }
  }

  /// <summary>
  /// Asks AssetBundlePacksProvider once for every pack tied to this weapon's id and keeps the list.
  /// Later calls return that same list, so changes the provider makes afterwards are not seen. A
  /// null result is not kept, so the provider is asked again on the next call.
  /// </summary>
  public IList<string> GetDependancies() {
    if (_cachedDependancies == null) {
      _cachedDependancies = AssetBundlePacksProvider.GetAllPacksForEntity(id);
    }

    return _cachedDependancies;
  }

  /// <summary>
  /// Maps the dependencies to pack URLs and asks whether all of them are already loaded. Only true
  /// is remembered, so the check repeats until the packs are loaded. After that it reports true
  /// without checking again.
  /// </summary>
  public bool ArePacksReady() {
    if (!_cachedArePacksReady) {
      _cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(GetDependancies()));
    }

    return _cachedArePacksReady;
  }

  [NonSerialized]
  private RegionFlag _regionFlag;

  /// <summary>
  /// Finds the RegionFlag whose id equals flagID in RegionsHelper.FlagsConfig and caches it.
  /// List.Find returns null when nothing matches, so a weapon with an unknown flagID searches the
  /// list again on every access.
  /// </summary>
  [XmlIgnore]
  public RegionFlag RegionFlag {
    get {
      if (_regionFlag == null) {
        _regionFlag = RegionsHelper.FlagsConfig.items.Find(
          delegate(RegionFlag f) {
            return f.id == this.flagID;
          }
        );
      }
      return _regionFlag;
    }
  }

  /// <summary>
  /// Returns the extra per-type data for the weapon. Flame data wins when both are set, Tesla data
  /// is used only when flame data is null, and null means the weapon has neither.
  /// </summary>
  public IAdditionalData GetAdditionalWeaponData() {
    if (weaponFlameData != null) {
      return weaponFlameData;
    }
    if (weaponTeslaData != null) {
      return weaponTeslaData;
    }
    return null;
  }

  /// <summary>
  /// Makes a shallow copy with MemberwiseClone. The packs array, weaponAccuracy and the flame and
  /// Tesla objects are shared with the original, so editing them through the clone changes both.
  /// The cached dependencies, pack state and region flag are copied as they stand.
  /// </summary>
  public WeaponData Clone() {
    return (WeaponData) MemberwiseClone();
  }

  /// <summary>
  /// Writes every field in the order the deserialization constructor reads them, then stores the
  /// buffered result in info through AddToInfo. Strings, ints, floats and bools use typed Write
  /// overloads, while the nullable order, the enums and the nested objects go through WriteObject.
  /// </summary>
  public void GetObjectData(SerializationInfo info, StreamingContext context) {
    var w = FastSerializer.SerializationWriter.GetWriter();    
    w.Write(upgradeTreeId);
    w.Write(id);
    w.Write(packs);
    w.Write(shootingParameters);
    w.Write(nameId);
    w.Write(shopClass);
    w.Write(shopGroup);
    w.Write(currency);
    w.Write(price);
    w.Write(currency2);
    w.Write(price2);
    w.WriteObject(order);
    w.Write(visible);
    w.Write(guiPower);
    w.Write(guiDamage);
    w.Write(guiRecoil);
    w.Write(guiClipSize);
    w.Write(guiZoom);
    w.Write(guiSway);
    w.Write(guiFireRate);
    w.Write(guiProjectileSpeed);
    w.Write(guiRadius);
    w.Write(guiPos);
    w.Write(guiRot);
    w.WriteObject(gripType);
    w.WriteObject(type);
    w.Write(clipSize);
    w.Write(reloadSpeed);
    w.Write(spawnProjectileFromCamera);
    w.Write(weightDifficulty);
    w.Write(phoneFOVInScope);
    w.Write(tabletFOVInScope);
    w.Write(phoneFOVInZoomedScope);
    w.Write(tabletFOVInZoomedScope);
    w.Write(minZoomNumber);
    w.Write(maxZoomNumber);
    w.Write(range1);
    w.Write(range2);
    w.Write(damage1);
    w.Write(damage2);
    w.Write(fireRate);
    w.Write(headShotCoef);
    w.Write(sway);
    w.WriteObject(weaponAccuracy);
    w.Write(distortSpeed);
    w.Write(isAutomatic);
    w.Write(isLoopedAnimation);
    w.WriteObject(damageType);
    w.Write(bulletsPerShoot);
    w.Write(hidePlayerInScope);
    w.Write(projectileSpeedCoef);
    w.Write(breathDuration);
    w.Write(swayMod);
    w.Write(firstRegion);
    w.Write(lastRegion);
    w.Write(firstShowRegion);
    w.Write(lastShowRegion);
    w.WriteObject(recoilAnimationType);
    w.Write(recoilRate);
    w.Write(recoilHipPitch);
    w.Write(recoilHipYaw);
    w.Write(recoilZoomPitch);
    w.Write(recoilZoomYaw);
    w.WriteObject(reloadType);
    w.Write(embeddedProjectile);
    w.Write(weaponModelPath);
    w.Write(destroyedModelPath);
    w.Write(shopModelCameraPath);
    w.Write(projectileModelPath);
    w.Write(muzzleFlashModelPath);
    w.Write(muzzleFlashScale);
    w.Write(shootingEffectModelPath);
    w.Write(exhaustEffectModelPath);
    w.Write(crosshairModelPath);
    w.Write(scopeModelPath);
    w.Write(shootSoundName);
    w.Write(reloadSoundName);
    w.Write(distortSound);
    w.Write(fireDummyName);
    w.Write(shootingEffectDummyName);
    w.Write(exhaustDummyName);
    w.Write(exhaustEffectDummyName);
    w.Write(badgeId);
    w.Write(badgeColor);
    w.Write(oldID);
    w.Write(flagID);
    w.WriteObject(weaponFlameData);
    w.Write(shopIconPath);
    w.Write(delayAfterStopShooting);
    w.Write(indirectPurchaseID);
    w.Write(goldenBorder);
    w.WriteObject(weaponTeslaData);
    w.AddToInfo(info);
  }


}


/// <summary>
/// Ten float XML attributes describing spread angles: five for hip fire, then five matching values
/// for the scope.
/// </summary>
[Serializable]
public class WeaponAccuracy : ISerializable {
  [XmlAttribute("spreadAngleMax")] public float spreadAngleMax;
  [XmlAttribute("spreadAngleMin")] public float spreadAngleMin;
  [XmlAttribute("spreadAngleDeltaShot")] public float spreadAngleDeltaShot;
  [XmlAttribute("spreadAngleDeltaMove")] public float spreadAngleDeltaMove;
  [XmlAttribute("spreadAngleDeltaIdle")] public float spreadAngleDeltaIdle;
  [XmlAttribute("spreadAngleScopeMax")] public float spreadAngleScopeMax;
  [XmlAttribute("spreadAngleScopeMin")] public float spreadAngleScopeMin;
  [XmlAttribute("spreadAngleScopeDeltaShot")] public float spreadAngleScopeDeltaShot;
  [XmlAttribute("spreadAngleScopeDeltaMove")] public float spreadAngleScopeDeltaMove;
  [XmlAttribute("spreadAngleScopeDeltaIdle")] public float spreadAngleScopeDeltaIdle;

  /// <summary>
  /// Reads the ten values in the same order GetObjectData writes them: the hip values first, then
  /// the scope values.
  /// </summary>
  public WeaponAccuracy(SerializationInfo info, StreamingContext context) {
    var r = FastSerializer.SerializationReader.GetReader(info);
    spreadAngleMax = r.ReadSingle();
    spreadAngleMin = r.ReadSingle();
    spreadAngleDeltaShot = r.ReadSingle();
    spreadAngleDeltaMove = r.ReadSingle();
    spreadAngleDeltaIdle = r.ReadSingle();
    spreadAngleScopeMax = r.ReadSingle();
    spreadAngleScopeMin = r.ReadSingle();
    spreadAngleScopeDeltaShot = r.ReadSingle();
    spreadAngleScopeDeltaMove = r.ReadSingle();
    spreadAngleScopeDeltaIdle = r.ReadSingle();
  }

  /// <summary>
  /// Needed by the XML serializer to create the nested accuracy element.
  /// </summary>
  public WeaponAccuracy() {
  }

  /// <summary>
  /// Any change to this write order must be matched in the deserialization constructor above.
  /// </summary>
  public void GetObjectData(SerializationInfo info, StreamingContext context) {
    var w = FastSerializer.SerializationWriter.GetWriter();
    w.Write(spreadAngleMax);
    w.Write(spreadAngleMin);
    w.Write(spreadAngleDeltaShot);
    w.Write(spreadAngleDeltaMove);
    w.Write(spreadAngleDeltaIdle);
    w.Write(spreadAngleScopeMax);
    w.Write(spreadAngleScopeMin);
    w.Write(spreadAngleScopeDeltaShot);
    w.Write(spreadAngleScopeDeltaMove);
    w.Write(spreadAngleScopeDeltaIdle);
    w.AddToInfo(info);
  }
}
