/*
 * Combines a shop weapon's base stats with the player's upgrades. RefreshUpgradeData pulls a
 * summed upgrade node and zoom steps for this weapon id. Most stat getters then return the base
 * value from _weaponData plus the matching add from that node. The accuracy getters also scale
 * spread by suit bonuses for rifles and machine guns. The clip getter keeps one reused clip
 * object, and ChangeParamsByDiffitucltType picks a damage modifier for the mission's current
 * difficulty.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using FastSerializer;

public class PlayerWeaponData : ShopWeaponData
{
    /// <summary>
    /// Cached clip for the WeaponClip getter. It is created on first access and then reused, so
    /// every caller receives the same instance.
    /// </summary>
    protected WeaponClip _upgWeaponClip;

    public DamageModifierData damageModifier;

    /// <summary>
    /// Summed upgrade bonuses, set by RefreshUpgradeData. The GUI getters fall back to base values
    /// when it is null. The combat stat, accuracy, clip and FOV getters read it without a null
    /// check, so RefreshUpgradeData must run before them.
    /// </summary>
    public WeaponNodeData upgradeSumNode { get; protected set; }

    public List<float> zoomUpgradeStep { get; protected set; }

    public PlayerWeaponData()
        : base()
    {
    }

    /// <summary>
    /// Adds a new PlayerWeaponBehaviour to the model and initializes it with this data. Each call
    /// adds another component.
    /// </summary>
    public override BaseWeaponBehaviour InitWeapon(GameObject weaponModel)
    {
        PlayerWeaponBehaviour playerWeaponBehaviour = weaponModel.AddComponent<PlayerWeaponBehaviour>();
        playerWeaponBehaviour.Init(this);
        return playerWeaponBehaviour;
    }

    /// <summary>
    /// Interpolates damage linearly by distance: range is clamped into [Range1, Range2] and mapped
    /// to 0..1. Example: with Range1 10, Range2 50, Damage1 100 and Damage2 40, a range of 30 gives
    /// t = 20/40 = 0.5 and damage 70. A range of 5 clamps to 10 and gives 100.
    /// </summary>
    public override float GetDamage(float range)
    {
        // Guards the division below: a zero or negative span would divide by zero or by a
        // negative, so Damage1 is returned flat.
        if (Range2 <= Range1)
        {
            return Damage1;
        }

        return Mathf.Lerp(Damage1, Damage2, (Mathf.Clamp(range, Range1, Range2) - Range1) / (Range2 - Range1));        
    }

    /// <summary>
    /// Returns the configured GUI stat without upgrades. Any type not listed yields 0.
    /// </summary>
    public virtual float GetUpgradeGUIParamBase(UpgradeTreeData.UpgradeStatsType type)
    {
        switch (type)
        {
            case UpgradeTreeData.UpgradeStatsType.Power:
                return _weaponData.guiPower;
            case UpgradeTreeData.UpgradeStatsType.Damage:
                return _weaponData.guiDamage;
            case UpgradeTreeData.UpgradeStatsType.Recoil:
                return _weaponData.guiRecoil;
            case UpgradeTreeData.UpgradeStatsType.ClipSize:
                return _weaponData.guiClipSize;
            case UpgradeTreeData.UpgradeStatsType.Zoom:
                return _weaponData.guiZoom;
            case UpgradeTreeData.UpgradeStatsType.Sway:
                return _weaponData.guiSway;
            case UpgradeTreeData.UpgradeStatsType.FireRate:
                return _weaponData.guiFireRate;
            case UpgradeTreeData.UpgradeStatsType.ProjectileSpeed:
                return _weaponData.guiProjectileSpeed;
            case UpgradeTreeData.UpgradeStatsType.Radius:
                return _weaponData.guiRadius;
        }

        return 0;
    }

    /// <summary>
    /// Same as GetUpgradeGUIParamBase plus the summed upgrade add for the type, or plus 0 when no
    /// upgrade node is set. The result stays a float, unlike the rounded int gui properties below.
    /// </summary>
    public virtual float GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType type)
    {
        switch (type)
        {
            case UpgradeTreeData.UpgradeStatsType.Power:
                return _weaponData.guiPower + (upgradeSumNode != null ? upgradeSumNode.data.guiPowerAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.Damage:
                return _weaponData.guiDamage + (upgradeSumNode != null ? upgradeSumNode.data.guiDamageAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.Recoil:
                return _weaponData.guiRecoil + (upgradeSumNode != null ? upgradeSumNode.data.guiRecoilAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.ClipSize:
                return _weaponData.guiClipSize + (upgradeSumNode != null ? upgradeSumNode.data.guiClipSizeAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.Sway:
                return _weaponData.guiSway + (upgradeSumNode != null ? upgradeSumNode.data.guiSwayAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.Zoom:
                return _weaponData.guiZoom + (upgradeSumNode != null ? upgradeSumNode.data.guiZoomAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.FireRate:
                return _weaponData.guiFireRate + (upgradeSumNode != null ? upgradeSumNode.data.guiFireRateAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.ProjectileSpeed:
                return _weaponData.guiProjectileSpeed + (upgradeSumNode != null ? upgradeSumNode.data.guiProjectileSpeedAdd : 0.0f);
            case UpgradeTreeData.UpgradeStatsType.Radius:
                return _weaponData.guiRadius + (upgradeSumNode != null ? upgradeSumNode.data.guiRadiusAdd : 0.0f);
        }

        return 0;
    }

    public virtual List<float> GetListZoom()
    {
        return zoomUpgradeStep;
    }

    /// <summary>
    /// Region numbers in the data start at 1; these getters convert them to zero-based indices,
    /// e.g. firstRegion 3 gives 2.
    /// </summary>
    public int FirstRegionFromZero
    {
        get { return _weaponData.firstRegion - 1; }
    }

    public int LastRegionFromZero
    {
        get { return _weaponData.lastRegion - 1; }
    }

    /// <summary>
    /// Parses the configured "x,y,z" string with the invariant culture, so a period is always the
    /// decimal separator. For example, "1.5,0,-2" gives (1.5, 0, -2). A null or empty string yields
    /// Vector3.zero, and a non-empty one needs at least three parts.
    /// </summary>
    public virtual Vector3 guiPos
    {
        get
        {
            if (!string.IsNullOrEmpty(_weaponData.guiPos))
            {
                string[] results = Util.Split(_weaponData.guiPos, new string[] { "," });
                return new Vector3(float.Parse(results[0], CultureInfo.InvariantCulture), float.Parse(results[1], CultureInfo.InvariantCulture), float.Parse(results[2], CultureInfo.InvariantCulture));
            }

            return Vector3.zero;
        }
    }

    /// <summary>
    /// Uses the same parsing as guiPos, but the three values are Euler angles in degrees. A null or
    /// empty string gives the identity rotation.
    /// </summary>
    public virtual Quaternion guiRot
    {
        get
        {
            if (!string.IsNullOrEmpty(_weaponData.guiRot))
            {
                string[] results = Util.Split(_weaponData.guiRot, new string[] { "," });
                return Quaternion.Euler(float.Parse(results[0], CultureInfo.InvariantCulture), float.Parse(results[1], CultureInfo.InvariantCulture), float.Parse(results[2], CultureInfo.InvariantCulture));
            }

            return Quaternion.identity;
        }
    }

    /// <summary>
    /// Each stat below is the base value plus its summed upgrade add, e.g. range1 20 with range1Add
    /// 5 gives 25. GetDamage reads Range1, Range2, Damage1 and Damage2 through these overrides.
    /// </summary>
    public override float Range1
    {
        get { return _weaponData.range1 + upgradeSumNode.data.range1Add; }
    }

    public override float Range2
    {
        get { return _weaponData.range2 + upgradeSumNode.data.range2Add; }
    }

    public override float Damage1
    {
        get { return _weaponData.damage1 + upgradeSumNode.data.damage1Add; }
    }

    public override float Damage2
    {
        get { return _weaponData.damage2 + upgradeSumNode.data.damage2Add; }
    }

    public float Sway
    {
        get { return _weaponData.sway + upgradeSumNode.data.swayAdd; }
    }
        
    public override float FireRate
    {
        get { return _weaponData.fireRate + upgradeSumNode.data.rateOfFireAdd; }
    }

    public override float ProjectileSpeedCoef
    {
        get { return _weaponData.projectileSpeedCoef + upgradeSumNode.data.projectileSpeedCoefAdd; }
    }

    public override float RecoilRate
    {
        get { return _weaponData.recoilRate + upgradeSumNode.data.recoilRateAdd; }
    }

    public override float RecoilHipPitch
    {
        get { return _weaponData.recoilHipPitch + upgradeSumNode.data.recoilHipPitchAdd; }
    }

    public override float RecoilHipYaw
    {
        get { return _weaponData.recoilHipYaw + upgradeSumNode.data.recoilHipYawAdd; }
    }

    public override float RecoilZoomPitch
    {
        get { return _weaponData.recoilZoomPitch + upgradeSumNode.data.recoilZoomPitchAdd; }
    }

    public override float RecoilZoomYaw
    {
        get { return _weaponData.recoilZoomYaw + upgradeSumNode.data.recoilZoomYawAdd; }
    }

    public override float BreathDuration
    {
        get { return _weaponData.breathDuration + upgradeSumNode.data.breathDurationAdd; }
    }

    /// <summary>
    /// Case-insensitive substring test on the weapon id: any id containing "tutorial" in any casing
    /// counts.
    /// </summary>
    public bool IsTutorialWeapon
    {
        get { return _weaponData.id.ToLower().Contains("tutorial"); }
    }

    /// <summary>
    /// Scales spread values down by suit bonuses given in percent. A bonus of 25 multiplies by
    /// 0.75, while 100 or more clamps to a factor of 0 and removes that spread. Bonuses of zero or
    /// below leave the values unchanged.
    /// </summary>
    private void ApplyAccuracyBonus(ref WeaponAccuracy result)
    {
        // Without the main singleton there is no player data to read, so the spread is left as
        // computed.
        if (!MainSingleton.Exists)
        {
            return;
        }

        int accuracyBonus = 0;
        int recoilBonus = 0;

        // Only rifles and machine guns read suit attributes. Other types keep both bonuses at 0
        // and skip the scaling.
        switch (Type)
        {
            case WeaponType.RIFLE:
                accuracyBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.RIFLE_ACCURACY);
                recoilBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.RIFLE_RECOIL);
                break;
            case WeaponType.MACHINE_GUN:
                accuracyBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.SMG_ACCURACY);
                recoilBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.SMG_RECOIL);
                break;
        }

        // The accuracy bonus narrows the spread limits; the recoil bonus below shrinks the
        // per-shot, move and idle spread deltas.
        if (accuracyBonus > 0)
        {
            result.spreadAngleMax *= 1 - Mathf.Clamp01(accuracyBonus / 100f);
            result.spreadAngleMin *= 1 - Mathf.Clamp01(accuracyBonus / 100f);
        }

        if (recoilBonus > 0)
        {
            result.spreadAngleDeltaShot *= 1 - Mathf.Clamp01(recoilBonus / 100f);
            result.spreadAngleDeltaMove *= 1 - Mathf.Clamp01(recoilBonus / 100f);
            result.spreadAngleDeltaIdle *= 1 - Mathf.Clamp01(recoilBonus / 100f);
        }
    }

    /// <summary>
    /// Builds a fresh hip-fire accuracy value on each read from base plus upgrade adds, then
    /// applies suit bonuses.
    /// </summary>
    public override WeaponAccuracy WeaponAccuracy
    {
        get
        {
            WeaponAccuracy result = new WeaponAccuracy();
            result.spreadAngleMax = _weaponData.weaponAccuracy.spreadAngleMax + upgradeSumNode.data.spreadAngleMaxAdd;
            result.spreadAngleMin = _weaponData.weaponAccuracy.spreadAngleMin + upgradeSumNode.data.spreadAngleMinAdd;
            result.spreadAngleDeltaShot = _weaponData.weaponAccuracy.spreadAngleDeltaShot + upgradeSumNode.data.spreadAngleDeltaShotAdd;
            result.spreadAngleDeltaMove = _weaponData.weaponAccuracy.spreadAngleDeltaMove + upgradeSumNode.data.spreadAngleDeltaMoveAdd;
            result.spreadAngleDeltaIdle = _weaponData.weaponAccuracy.spreadAngleDeltaIdle + upgradeSumNode.data.spreadAngleDeltaIdleAdd;

            ApplyAccuracyBonus(ref result);
            
            return result;
        }
    }

    /// <summary>
    /// Scoped counterpart of WeaponAccuracy. It reads the scope spread fields and their scope adds,
    /// then applies the same suit bonuses.
    /// </summary>
    public WeaponAccuracy WeaponScopeAccuracy
    {
        get
        {
            WeaponAccuracy result = new WeaponAccuracy();
            result.spreadAngleMax = _weaponData.weaponAccuracy.spreadAngleScopeMax + upgradeSumNode.data.spreadAngleScopeMaxAdd;
            result.spreadAngleMin = _weaponData.weaponAccuracy.spreadAngleScopeMin + upgradeSumNode.data.spreadAngleScopeMinAdd;
            result.spreadAngleDeltaShot = _weaponData.weaponAccuracy.spreadAngleScopeDeltaShot + upgradeSumNode.data.spreadAngleScopeDeltaShotAdd;
            result.spreadAngleDeltaMove = _weaponData.weaponAccuracy.spreadAngleScopeDeltaMove + upgradeSumNode.data.spreadAngleScopeDeltaMoveAdd;
            result.spreadAngleDeltaIdle = _weaponData.weaponAccuracy.spreadAngleScopeDeltaIdle + upgradeSumNode.data.spreadAngleScopeDeltaIdleAdd;

            ApplyAccuracyBonus(ref result);

            return result;
        }
    }

    public override WeaponClip WeaponClip
    {
        get
        {
            if (_upgWeaponClip == null)
            {
                _upgWeaponClip = new WeaponClip();
            }

            // Sets the cached clip's size to the base clip size plus ammoClipAdd only when it
            // differs, e.g. base 10 with add 5 gives 15. The object itself is kept, so references
            // held elsewhere see the new size.
            if (_upgWeaponClip.ClipSize != _weaponClip.ClipSize + upgradeSumNode.data.ammoClipAdd)
            {
                _upgWeaponClip.ClipSize = _weaponClip.ClipSize + upgradeSumNode.data.ammoClipAdd;
            }

            return _upgWeaponClip;
        }
    }

    /// <summary>
    /// GUI stats as whole numbers: the base plus the upgrade add rounded with Mathf.RoundToInt, or
    /// the base alone when no node is set. Halves round to even, so base 40 with an add of 2.5
    /// gives 42.
    /// </summary>
    public virtual int guiPower
    {
        get
        {
            return guiPowerBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiPowerAdd) : 0);
        }
    }

    public virtual int guiDamage
    {
        get
        {
            return guiDamageBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiDamageAdd) : 0);
        }
    }

    public virtual int guiRecoil
    {
        get
        {
            return guiRecoilBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiRecoilAdd) : 0);
        }
    }

    public virtual int guiClipSize
    {
        get
        {
            return guiClipSizeBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiClipSizeAdd) : 0);
        }
    }

    /// <summary>
    /// Zoom is the one GUI stat kept as a float, so its add is not rounded.
    /// </summary>
    public virtual float guiZoom
    {
        get
        {
            return guiZoomBase + (upgradeSumNode != null ? upgradeSumNode.data.guiZoomAdd : 0.0f);
        }
    }

    public virtual int guiSway
    {
        get
        {
            return guiSwayBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiSwayAdd) : 0);
        }
    }

    public virtual int guiFireRate
    {
        get
        {
            return guiFireRateBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiFireRateAdd) : 0);
        }
    }

    public virtual int guiProjectileSpeed
    {
        get
        {
            return guiProjectileSpeedBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiProjectileSpeedAdd) : 0);
        }
    }

    public virtual int guiRadius
    {
        get
        {
            return guiRadiusBase + (upgradeSumNode != null ? Mathf.RoundToInt(upgradeSumNode.data.guiRadiusAdd) : 0);
        }
    }

    /// <summary>
    /// Fetches the summed upgrade node and zoom steps for this weapon id. Call it after upgrades
    /// change and before reading any stat that uses upgradeSumNode.
    /// </summary>
    public virtual void RefreshUpgradeData()
    {
        upgradeSumNode = MainSingleton.UpgradeManager.GetSummaryWeaponUpgrade(Id);
        zoomUpgradeStep = MainSingleton.UpgradeManager.GetZoomUpgradeStep(Id);
    }

    /// <summary>
    /// Each FOV is the base plus its upgrade add, clamped to [1, 100]; e.g. 30 with an add of -35
    /// becomes 1. The max zoom number takes its upgrade add, the min does not, and the
    /// interpolation time is fixed at 0.15.
    /// </summary>
    public CameraRoot.CameraFovParameters GetCameraFovParameters()
    {
        return new CameraRoot.CameraFovParameters{
                PhoneFOV = Mathf.Clamp(this._weaponData.phoneFOVInScope + this.upgradeSumNode.data.phoneFOVInScopeAdd, 1f, 100f),
                PhoneZoomedFOV = Mathf.Clamp(this._weaponData.phoneFOVInZoomedScope + this.upgradeSumNode.data.phoneFOVInZoomedScopeAdd, 1f, 100f),
                TabletFOV = Mathf.Clamp(this._weaponData.tabletFOVInScope + this.upgradeSumNode.data.tabletFOVInScopeAdd, 1f, 100f),
                TabletZoomedFOV = Mathf.Clamp(this._weaponData.tabletFOVInZoomedScope + this.upgradeSumNode.data.tabletFOVInZoomedScopeAdd, 1f, 100f),
                MaxZoomNumber = this._weaponData.maxZoomNumber + this.upgradeSumNode.data.maxZoomNumberAdd,
                MinZoomNumber = this._weaponData.minZoomNumber,		
                TimeInterpolate = 0.15f};
    }

    public override DamageModifierData DamageModifier{
        get{
            return damageModifier;
        }
    }

    /// <summary>
    /// Picks the damage modifier matching both the current blocking step's difficulty and the
    /// equipped weapon's type.
    /// </summary>
    public void ChangeParamsByDiffitucltType(){      
        // Leaves damageModifier unchanged unless a level has started gameplay and the player and
        // weapon roots exist, because the lookup reads all of them.
        if ( !LevelRoot.Exists || !LevelRoot.IsGameplayStarted || !PlayerRoot.Exists || 
            !PlayerWeaponRoot.Exists )
            return;
        var levelRoot = LevelRoot.Instance;
        MissionData.DifficultType difficultType = levelRoot.LoadedMissionData.GetDifficultTypeForBlocking(levelRoot.CurrentBlockingIndex);
        // List.Find returns null when nothing matches, so DamageModifier can become null here.
        damageModifier = Singleton<MissionsHelper>.Instance.
            DamageModifiersConfig.items.Find(m=>m.DifficultType == difficultType && m.WeaponType == PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType);
    }
}
