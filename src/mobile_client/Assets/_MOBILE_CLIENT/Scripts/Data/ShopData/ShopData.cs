using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;

// The shop: groups from Shop.xml, items from the item configs. Each config row names its shop class (the item's
// XmlType) and its group; the row's attributes are copied onto the item's attributes of the same name.
public class ShopData
{
	private static Dictionary<string, Type> _itemTypes;

	private readonly ShopConfig _shopConfig;

	public ShopConfig ShopConfig
	{
		get { return _shopConfig; }
	}

	public ShopData()
	{
		_shopConfig = ShopConfig.LoadInstance() ?? new ShopConfig();

		WeaponsConfig weapons = Singleton<WeaponManager>.Instance.WeaponsConfig;
		if (weapons != null)
		{
			foreach (WeaponData row in weapons.items)
			{
				if (!string.IsNullOrEmpty(row.shopClass))
				{
					AddRow(row, row.shopClass, row.shopGroup);
				}
			}
		}

		ConsumablesConfig consumables = ConsumablesConfig.LoadInstance();
		if (consumables != null)
		{
			consumables.items.ForEach(row => AddRow(row, row.shopClass ?? "consumableItem", row.shopGroup));
		}

		SuitConfig suits = SuitConfig.LoadInstance();
		if (suits != null)
		{
			suits.items.ForEach(row => AddRow(row, row.shopClass ?? "suitItem", row.shopGroup));
		}

		_shopConfig.packs.ForEach(row => AddRow(row, row.shopClass ?? "packItem", row.shopGroup));

		PackPartConfig packParts = PackPartConfig.LoadInstance();
		if (packParts != null)
		{
			packParts.items.ForEach(row => AddRow(row, row.shopClass ?? "packPartItem", null));
		}

		MysteryBoxConfig boxes = MysteryBoxConfig.LoadInstance();
		if (boxes != null)
		{
			boxes.items.ForEach(row => AddRow(row, row.shopClass ?? "mysteryBoxItem", row.shopGroup));
		}

		MysteryBoxPartConfig boxParts = MysteryBoxPartConfig.LoadInstance();
		if (boxParts != null)
		{
			boxParts.items.ForEach(row => AddRow(row, row.shopClass ?? "mysteryBoxPartItem", null));
		}

		IAPConfig iaps = IAPConfig.LoadInstance();
		if (iaps != null)
		{
			iaps.items.ForEach(row => AddRow(row, row.shopClass ?? "iapShopItem", row.shopGroup));
		}

		FinishGroups(_shopConfig.groups);
	}

	public WeaponShopItem FindWeaponItemByGameId(string gameId)
	{
		return FindByGameId<WeaponShopItem>(gameId);
	}

	public ConsumableShopItem FindConsumableItemByGameId(string gameId)
	{
		return FindByGameId<ConsumableShopItem>(gameId);
	}

	public MysteryBoxShopItem FindMysteryBoxItemByGameId(string gameId)
	{
		return FindByGameId<MysteryBoxShopItem>(gameId);
	}

	public SuitShopItem FindSuitItemByGameId(string gameId)
	{
		return FindByGameId<SuitShopItem>(gameId);
	}

	public bool IsVisibleShopItemById(string id)
	{
		ShopConfigItem item = _shopConfig.FindItemById(id);
		return item != null && item.visible != false && item.readyToShow;
	}

	// Shows the groups whose unlockRegion the player has reached.
	public void UnlockStoreGroups()
	{
		UnlockGroups(_shopConfig.groups, MainSingleton.LevelProgression.GetLastUnlockedRegion() + 1);
	}

	public static UpgradeParamsInfo[] GetUpgradeParamInfosForWeaponType(WeaponType weaponType)
	{
		switch (weaponType)
		{
			case WeaponType.ROCKET_LAUNCHER:
				return new UpgradeParamsInfo[]
				{
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Power, "IconPower"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Damage, "IconDamage"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Radius, "IconRadius"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.ProjectileSpeed, "IconProjectileSpeed"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.ClipSize, "IconClipSize"),
				};
			case WeaponType.FLAMETHROWER:
				return new UpgradeParamsInfo[]
				{
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Power, "IconPower"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Damage, "IconDamage"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Radius, "IconRadius"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.ClipSize, "IconClipSize"),
				};
			default:
				return new UpgradeParamsInfo[]
				{
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Power, "IconPower"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Damage, "IconDamage"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.FireRate, "IconFireRate"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Recoil, "IconRecoil"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.ClipSize, "IconClipSize"),
					new UpgradeParamsInfo(UpgradeTreeData.UpgradeStatsType.Zoom, "IconZoom"),
				};
		}
	}

	private T FindByGameId<T>(string gameId) where T : CommonShopItem
	{
		if (string.IsNullOrEmpty(gameId))
		{
			return null;
		}
		foreach (ShopConfigItem item in _shopConfig.items)
		{
			T found = item as T;
			if (found != null && (string.IsNullOrEmpty(found.gameId_) ? found.id : found.gameId_) == gameId)
			{
				return found;
			}
		}
		return null;
	}

	private void AddRow(object row, string shopClass, string shopGroup)
	{
		ShopConfigItem item = CreateItem(row, shopClass);
		if (item == null || string.IsNullOrEmpty(item.id))
		{
			return;
		}
		if (!item.visible.HasValue)
		{
			item.visible = true;
		}
		_shopConfig.AddItem(item);

		if (!string.IsNullOrEmpty(shopGroup))
		{
			ShopConfigGroup group = _shopConfig.FindGroup(shopGroup);
			if (group == null)
			{
				group = new ShopConfigGroup { id = shopGroup, nameId = shopGroup };
				_shopConfig.groups.Add(group);
			}
			group.AddItem(item);
		}
	}

	private static ShopConfigItem CreateItem(object row, string shopClass)
	{
		Type type;
		if (!ItemTypes.TryGetValue(shopClass, out type))
		{
			Debug.LogError("ShopData: unknown shop class " + shopClass);
			return null;
		}
		ShopConfigItem item = (ShopConfigItem)Activator.CreateInstance(type);
		Dictionary<string, FieldInfo> targets = XmlAttributeFields(type);
		foreach (KeyValuePair<string, FieldInfo> source in XmlAttributeFields(row.GetType()))
		{
			FieldInfo target;
			object value = source.Value.GetValue(row);
			if (value != null && targets.TryGetValue(source.Key, out target))
			{
				object converted = ConvertValue(value, target.FieldType);
				if (converted != null)
				{
					target.SetValue(item, converted);
				}
			}
		}
		return item;
	}

	private static Dictionary<string, Type> ItemTypes
	{
		get
		{
			if (_itemTypes == null)
			{
				_itemTypes = new Dictionary<string, Type>();
				foreach (Type type in typeof(ShopConfigItem).Assembly.GetTypes())
				{
					if (type.IsAbstract || !type.IsSubclassOf(typeof(ShopConfigItem)))
					{
						continue;
					}
					XmlTypeAttribute xmlType = (XmlTypeAttribute)Attribute.GetCustomAttribute(type, typeof(XmlTypeAttribute), false);
					_itemTypes[xmlType != null && !string.IsNullOrEmpty(xmlType.TypeName) ? xmlType.TypeName : type.Name] = type;
				}
			}
			return _itemTypes;
		}
	}

	private static Dictionary<string, FieldInfo> XmlAttributeFields(Type type)
	{
		// A subclass's attribute hides its base's attribute of the same name.
		Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
		for (; type != null; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				XmlAttributeAttribute attribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(field, typeof(XmlAttributeAttribute));
				string name = attribute == null ? null : string.IsNullOrEmpty(attribute.AttributeName) ? field.Name : attribute.AttributeName;
				if (name != null && !fields.ContainsKey(name))
				{
					fields.Add(name, field);
				}
			}
		}
		return fields;
	}

	private static object ConvertValue(object value, Type targetType)
	{
		if (targetType.IsInstanceOfType(value))
		{
			return value;
		}
		string text = value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
		try
		{
			if (type.IsEnum)
			{
				return Enum.Parse(type, text, true);
			}
			if (type == typeof(bool))
			{
				return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		catch (Exception e)
		{
			Debug.LogError("ShopData: can't read '" + text + "' as " + type.Name + ": " + e.Message);
			return null;
		}
	}

	// Resolves the references that Shop.xml lists by id and sorts each group by the items' order.
	private void FinishGroups(List<ShopConfigGroup> groups)
	{
		if (groups == null)
		{
			return;
		}
		foreach (ShopConfigGroup group in groups)
		{
			if (group.rawItemRefs != null)
			{
				foreach (ShopConfigGroup.Reference reference in group.rawItemRefs)
				{
					if (reference.item == null)
					{
						reference.item = _shopConfig.FindItemById(reference.id);
					}
				}
				group.rawItemRefs = group.rawItemRefs.OrderBy(r => r.item != null && r.item.order.HasValue ? r.item.order.Value : int.MaxValue).ToList();
			}
			if (group.groups != null && group.groups.Count == 0)
			{
				group.groups = null; // XmlSerializer leaves an absent <groups> empty; a list of items has no sub-groups
			}
			FinishGroups(group.groups);
		}
	}

	private static void UnlockGroups(List<ShopConfigGroup> groups, int region)
	{
		if (groups == null)
		{
			return;
		}
		foreach (ShopConfigGroup group in groups)
		{
			if (group.unlockRegion.HasValue)
			{
				group.visible = region >= group.unlockRegion.Value;
			}
			UnlockGroups(group.groups, region);
		}
	}
}
