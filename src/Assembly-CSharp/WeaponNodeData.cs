/*
 * A weapon's upgrade-tree node, whose stat bonuses live in a WUData object that neither serializer
 * writes. The upgrade type is parsed lazily from that data's string and cached. GUI stat bonuses
 * are looked up by stat kind, and Sum adds another node's bonuses into this node's data.
 */
using System;
using System.Xml.Serialization;


[Serializable]
public class WeaponNodeData : UpgradeTreeData.NodeData
{
	/// <summary>
	/// Excluded from both binary and XML serialization; the field initializer only ensures it is
	/// not null for objects built with the constructor.
	/// </summary>
	[NonSerialized]
	[XmlIgnore]
	public WUData data = new WUData();

	/// <summary>
	/// Cache for upgradeType; None doubles as the not-yet-parsed marker.
	/// </summary>
	private UpgradeTreeData.UpgradeType upType;

	[XmlIgnore]
	public UpgradeTreeData.UpgradeType upgradeType
	{
		get
		{
			// If data.upgradeType parses to None, nothing is cached and the string is parsed again
			// on every read. Once a non-None value is cached, later changes to data.upgradeType
			// are not seen.
			if(this.upType != UpgradeTreeData.UpgradeType.None)
			{
				return this.upType;
			}
			else
			{
				this.upType = LangUtils.StringToEnum<UpgradeTreeData.UpgradeType>( this.data.upgradeType );
				return this.upType;
			}
		}
	}

	public WeaponNodeData()
	{
	}

	public override float GetUpgradeGUIParamAdd(UpgradeTreeData.UpgradeStatsType type)
	{
		// Only the nine GUI stats listed map to a field; any other stat type yields 0.
		switch (type)
		{
		case UpgradeTreeData.UpgradeStatsType.Power:
			return this.data.guiPowerAdd;
		case UpgradeTreeData.UpgradeStatsType.Damage:
			return this.data.guiDamageAdd;
		case UpgradeTreeData.UpgradeStatsType.Recoil:
			return this.data.guiRecoilAdd;
		case UpgradeTreeData.UpgradeStatsType.ClipSize:
			return this.data.guiClipSizeAdd;
		case UpgradeTreeData.UpgradeStatsType.Zoom:
			return this.data.guiZoomAdd;
		case UpgradeTreeData.UpgradeStatsType.Sway:
			return this.data.guiSwayAdd;
		case UpgradeTreeData.UpgradeStatsType.FireRate:
			return this.data.guiFireRateAdd;
		case UpgradeTreeData.UpgradeStatsType.ProjectileSpeed:
			return this.data.guiProjectileSpeedAdd;
		case UpgradeTreeData.UpgradeStatsType.Radius:
			return this.data.guiRadiusAdd;
		default:
			return 0f;
		}
	}

	public override void Sum(UpgradeTreeData.NodeData nodeData)
	{
		// The base sum runs first, then each Add field of the other node's data is added onto this
		// node's data, leaving the other node unchanged. The upgrade type is not summed, so the
		// result keeps this node's type.
		base.Sum(nodeData);
		// nodeData must be a WeaponNodeData: with any other type the as-cast yields null, and the
		// first field access throws NullReferenceException.
		WeaponNodeData weaponNodeData = nodeData as WeaponNodeData;
		this.data.damageRadiusAdd += weaponNodeData.data.damageRadiusAdd;
		this.data.projectileSpeedCoefAdd += weaponNodeData.data.projectileSpeedCoefAdd;
		this.data.recoilRateAdd += weaponNodeData.data.recoilRateAdd;
		this.data.recoilHipPitchAdd += weaponNodeData.data.recoilHipPitchAdd;
		this.data.recoilHipYawAdd += weaponNodeData.data.recoilHipYawAdd;
		this.data.recoilZoomPitchAdd += weaponNodeData.data.recoilZoomPitchAdd;
		this.data.recoilZoomYawAdd += weaponNodeData.data.recoilZoomYawAdd;
		this.data.breathDurationAdd += weaponNodeData.data.breathDurationAdd;
		this.data.range1Add += weaponNodeData.data.range1Add;
		this.data.range2Add += weaponNodeData.data.range2Add;
		this.data.damage1Add += weaponNodeData.data.damage1Add;
		this.data.damage2Add += weaponNodeData.data.damage2Add;
		this.data.rateOfFireAdd += weaponNodeData.data.rateOfFireAdd;
		this.data.ammoClipAdd += weaponNodeData.data.ammoClipAdd;
		this.data.swayAdd += weaponNodeData.data.swayAdd;
		this.data.phoneFOVInScopeAdd += weaponNodeData.data.phoneFOVInScopeAdd;
		this.data.tabletFOVInScopeAdd += weaponNodeData.data.tabletFOVInScopeAdd;
		this.data.phoneFOVInZoomedScopeAdd += weaponNodeData.data.phoneFOVInZoomedScopeAdd;
		this.data.tabletFOVInZoomedScopeAdd += weaponNodeData.data.tabletFOVInZoomedScopeAdd;
		this.data.maxZoomNumberAdd += weaponNodeData.data.maxZoomNumberAdd;
		this.data.spreadAngleMaxAdd += weaponNodeData.data.spreadAngleMaxAdd;
		this.data.spreadAngleMinAdd += weaponNodeData.data.spreadAngleMinAdd;
		this.data.spreadAngleDeltaShotAdd += weaponNodeData.data.spreadAngleDeltaShotAdd;
		this.data.spreadAngleDeltaMoveAdd += weaponNodeData.data.spreadAngleDeltaMoveAdd;
		this.data.spreadAngleDeltaIdleAdd += weaponNodeData.data.spreadAngleDeltaIdleAdd;
		this.data.spreadAngleScopeMaxAdd += weaponNodeData.data.spreadAngleScopeMaxAdd;
		this.data.spreadAngleScopeMinAdd += weaponNodeData.data.spreadAngleScopeMinAdd;
		this.data.spreadAngleScopeDeltaShotAdd += weaponNodeData.data.spreadAngleScopeDeltaShotAdd;
		this.data.spreadAngleScopeDeltaMoveAdd += weaponNodeData.data.spreadAngleScopeDeltaMoveAdd;
		this.data.spreadAngleScopeDeltaIdleAdd += weaponNodeData.data.spreadAngleScopeDeltaIdleAdd;
		// For example, a guiDamageAdd of 2 here and 3 on nodeData leaves 5 here, which
		// GetUpgradeGUIParamAdd(Damage) then returns.
		this.data.guiPowerAdd += weaponNodeData.data.guiPowerAdd;
		this.data.guiDamageAdd += weaponNodeData.data.guiDamageAdd;
		this.data.guiRecoilAdd += weaponNodeData.data.guiRecoilAdd;
		this.data.guiClipSizeAdd += weaponNodeData.data.guiClipSizeAdd;
		this.data.guiZoomAdd += weaponNodeData.data.guiZoomAdd;
		this.data.guiSwayAdd += weaponNodeData.data.guiSwayAdd;
		this.data.guiFireRateAdd += weaponNodeData.data.guiFireRateAdd;
		this.data.guiProjectileSpeedAdd += weaponNodeData.data.guiProjectileSpeedAdd;
		this.data.guiRadiusAdd += weaponNodeData.data.guiRadiusAdd;
	}

	public override UpgradeTreeData.UpgradeType GetUpgradeType()
	{
		// Goes through the upgradeType property rather than upType, so the lazy parse happens on
		// the first call.
		return this.upgradeType;
	}

	public override bool IsCompleted(string entityId)
	{
		return base.IsCompleted(entityId);
	}

	public override string GetDescription()
	{
		return string.Empty;
	}
}
