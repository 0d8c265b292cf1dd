using System;
using UnityEngine;

public abstract class BaseShopItem : ShopConfigItem
{
	public string NameID
	{
		get { return nameId; }
	}

	public virtual string prefab
	{
		get { return string.Empty; }
	}

	// A timed sale's time comes from the item's limited offer (Offers.xml); the shop sets no other timer.
	public TimeSpan overrideTimeLeft
	{
		get { return TimeSpan.Zero; }
	}

	public virtual string GetShopPrefabPath()
	{
		return "CommonShopItemPlate";
	}

	public override void Purchase()
	{
	}

	public virtual void ForceGive()
	{
	}

	public virtual void RefreshState()
	{
	}

	public virtual void Check()
	{
	}

	public virtual void SetupShopPlate(BaseShopItemPlate plate)
	{
	}

	public virtual string IdForAnalytics
	{
		get { return id; }
	}

	public virtual string NameForAnalytics
	{
		get { return nameId; }
	}

	public virtual string ItemCategoryForAnalytics
	{
		get { return string.Empty; }
	}

	public virtual string ItemSourceForAnalytics
	{
		get { return string.Empty; }
	}

	public virtual string ItemSourceTypeForAnalytics
	{
		get { return string.Empty; }
	}

	public virtual int RegionNumberForAnalytics
	{
		get { return MainSingleton.Exists ? MainSingleton.PlayerData.CurrentRegion + 1 : 0; }
	}

	public virtual int CurrencyAmountForAnalytics
	{
		get { return 0; }
	}

	public virtual string CurrencyTypeForAnalytics
	{
		get { return string.Empty; }
	}

	protected void LogError(string format, params object[] args)
	{
		Debug.LogError(GetType().Name + ": " + string.Format(format, args));
	}
}
