// One weapon stat that the shop and the upgrade screen list: which stat, its icon sprite and its label.
public class UpgradeParamsInfo
{
	public UpgradeTreeData.UpgradeStatsType type;
	public string iconName;

	public UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType type, string iconName)
	{
		this.type = type;
		this.iconName = iconName;
	}

	public string GetParamName()
	{
		switch (type)
		{
			case UpgradeTreeData.UpgradeStatsType.Power: return Zenmetor.Localization.Strings.GetString("POWER");
			case UpgradeTreeData.UpgradeStatsType.Damage: return Zenmetor.Localization.Strings.GetString("DAMAGE");
			case UpgradeTreeData.UpgradeStatsType.Recoil: return Zenmetor.Localization.Strings.GetString("RECOIL");
			case UpgradeTreeData.UpgradeStatsType.ClipSize: return Zenmetor.Localization.Strings.GetString("CLIP SIZE");
			case UpgradeTreeData.UpgradeStatsType.Zoom: return Zenmetor.Localization.Strings.GetString("ZOOM");
			case UpgradeTreeData.UpgradeStatsType.Sway: return Zenmetor.Localization.Strings.GetString("SWAY");
			case UpgradeTreeData.UpgradeStatsType.FireRate: return Zenmetor.Localization.Strings.GetString("FIRE RATE");
			case UpgradeTreeData.UpgradeStatsType.ProjectileSpeed: return Zenmetor.Localization.Strings.GetString("PROJECTILE SPEED");
			case UpgradeTreeData.UpgradeStatsType.Radius: return Zenmetor.Localization.Strings.GetString("RADIUS");
			default: return string.Empty;
		}
	}
}
