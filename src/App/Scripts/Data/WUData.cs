using System;
using System.Xml.Serialization;

// One node of a weapon's upgrade tree as WeaponUpgrades.xml gives it: where the node sits in its tree, its price and
// time, and what it adds to the weapon's stats.
[Serializable]
public class WUData
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("nodeId")] public string nodeId;
	[XmlAttribute("treeId")] public string treeId;
	[XmlAttribute("nameId")] public string nameId;
	[XmlAttribute("descriptionId")] public string descriptionId;
	[XmlAttribute("parentNode1")] public string parentNode1;
	[XmlAttribute("parentNode2")] public string parentNode2;
	[XmlAttribute("parentNode3")] public string parentNode3;
	[XmlAttribute("currency1")] public string currency1;
	[XmlAttribute("currency2")] public string currency2;
	[XmlAttribute("posRow")] public int posRow;
	[XmlAttribute("price1")] public int price1;
	[XmlAttribute("price2")] public int price2;
	[XmlAttribute("upgradeTime")] public int upgradeTime;
	[XmlAttribute("posCol")] public int posCol = -1;
	[XmlAttribute("instantHC")] public int instantHC = 1;
	[XmlAttribute("optionalPrice")] public int optionalPrice = 50;
	[XmlAttribute("upgradeType")] public string upgradeType;

	[XmlAttribute("damageRadiusAdd")] public float damageRadiusAdd;
	[XmlAttribute("projectileSpeedCoefAdd")] public float projectileSpeedCoefAdd;
	[XmlAttribute("recoilRateAdd")] public float recoilRateAdd;
	[XmlAttribute("recoilHipPitchAdd")] public float recoilHipPitchAdd;
	[XmlAttribute("recoilHipYawAdd")] public float recoilHipYawAdd;
	[XmlAttribute("recoilZoomPitchAdd")] public float recoilZoomPitchAdd;
	[XmlAttribute("recoilZoomYawAdd")] public float recoilZoomYawAdd;
	[XmlAttribute("breathDurationAdd")] public float breathDurationAdd;
	[XmlAttribute("range1Add")] public float range1Add;
	[XmlAttribute("range2Add")] public float range2Add;
	[XmlAttribute("damage1Add")] public float damage1Add;
	[XmlAttribute("damage2Add")] public float damage2Add;
	[XmlAttribute("rateOfFireAdd")] public float rateOfFireAdd;
	[XmlAttribute("swayAdd")] public float swayAdd;
	[XmlAttribute("phoneFOVInScopeAdd")] public float phoneFOVInScopeAdd;
	[XmlAttribute("tabletFOVInScopeAdd")] public float tabletFOVInScopeAdd;
	[XmlAttribute("phoneFOVInZoomedScopeAdd")] public float phoneFOVInZoomedScopeAdd;
	[XmlAttribute("tabletFOVInZoomedScopeAdd")] public float tabletFOVInZoomedScopeAdd;
	[XmlAttribute("spreadAngleMaxAdd")] public float spreadAngleMaxAdd;
	[XmlAttribute("spreadAngleMinAdd")] public float spreadAngleMinAdd;
	[XmlAttribute("spreadAngleDeltaShotAdd")] public float spreadAngleDeltaShotAdd;
	[XmlAttribute("spreadAngleDeltaMoveAdd")] public float spreadAngleDeltaMoveAdd;
	[XmlAttribute("spreadAngleDeltaIdleAdd")] public float spreadAngleDeltaIdleAdd;
	[XmlAttribute("spreadAngleScopeMaxAdd")] public float spreadAngleScopeMaxAdd;
	[XmlAttribute("spreadAngleScopeMinAdd")] public float spreadAngleScopeMinAdd;
	[XmlAttribute("spreadAngleScopeDeltaShotAdd")] public float spreadAngleScopeDeltaShotAdd;
	[XmlAttribute("spreadAngleScopeDeltaMoveAdd")] public float spreadAngleScopeDeltaMoveAdd;
	[XmlAttribute("spreadAngleScopeDeltaIdleAdd")] public float spreadAngleScopeDeltaIdleAdd;
	[XmlAttribute("guiPowerAdd")] public float guiPowerAdd;
	[XmlAttribute("guiDamageAdd")] public float guiDamageAdd;
	[XmlAttribute("guiRecoilAdd")] public float guiRecoilAdd;
	[XmlAttribute("guiClipSizeAdd")] public float guiClipSizeAdd;
	[XmlAttribute("guiZoomAdd")] public float guiZoomAdd;
	[XmlAttribute("guiSwayAdd")] public float guiSwayAdd;
	[XmlAttribute("guiFireRateAdd")] public float guiFireRateAdd;
	[XmlAttribute("guiProjectileSpeedAdd")] public float guiProjectileSpeedAdd;
	[XmlAttribute("guiRadiusAdd")] public float guiRadiusAdd;
	[XmlAttribute("ammoClipAdd")] public int ammoClipAdd;
	[XmlAttribute("maxZoomNumberAdd")] public int maxZoomNumberAdd;

	// A new tree node for this row; the upgrade manager gives it this row as its data.
	[XmlIgnore]
	public WeaponNodeData WeaponNodeData
	{
		get
		{
			WeaponNodeData node = new WeaponNodeData();
			node.id = id;
			node.nodeId = nodeId;
			node.treeId = treeId;
			node.nameId = nameId;
			node.descriptionId = descriptionId;
			node.parentNode1 = parentNode1;
			node.parentNode2 = parentNode2;
			node.parentNode3 = parentNode3;
			node.currency1 = currency1;
			node.currency2 = currency2;
			node.posRow = posRow;
			node.price1 = price1;
			node.price2 = price2;
			node.upgradeTime = upgradeTime;
			node.posCol = posCol;
			node.instantHC = instantHC;
			node.optionalPrice = optionalPrice;
			node.data = this;
			return node;
		}
	}
}
