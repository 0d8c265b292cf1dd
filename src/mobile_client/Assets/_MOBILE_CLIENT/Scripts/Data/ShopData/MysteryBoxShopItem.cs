using System.Collections.Generic;
using System.Xml.Serialization;

// A mystery box (the lucky wheel): buying it adds count spins of the box; each spin drops one of its parts
// (MysteryBoxPartShopItem with boxId = the box's id), picked by weight among those not owned yet.
[XmlType("mysteryBoxItem")]
public class MysteryBoxShopItem : ConsumableShopItem
{
	[XmlAttribute("image")]
	public string image;

	public List<MysteryBoxPartShopItem> Parts
	{
		get
		{
			List<MysteryBoxPartShopItem> parts = MainSingleton.ShopData.ShopConfig.GetItemsByType<MysteryBoxPartShopItem>();
			return RewardHelper.GetRewardsForContainer(parts, id, true);
		}
	}

	public override int GetCountInPlayersInventory()
	{
		return MainSingleton.PlayerData.GetMysteryBoxSpinCount(id);
	}

	public override void Give()
	{
		MainSingleton.PlayerData.AddMysteryBoxSpinCount(id, count);
		GameAnalytics.ReceiveItem(this);
		onStateChange();
	}

	public override string GetShopPrefabPath()
	{
		return "MysteryBoxShopItemPlate";
	}

	public override ShopConfigItem Clone()
	{
		MysteryBoxShopItem clone = new MysteryBoxShopItem();
		Override(clone);
		return clone;
	}

	public override void Override(ShopConfigItem other)
	{
		base.Override(other);
		OverrideValue(ref (other as MysteryBoxShopItem).image, image);
	}

	public override string ItemCategoryForAnalytics
	{
		get { return "MB"; }
	}
}
