using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("ShopConfig")]
public class ShopConfig
{
	[XmlArray("groups")]
	[XmlArrayItem("group")]
	public List<ShopConfigGroup> groups = new List<ShopConfigGroup>();

	[XmlArray("packs")]
	public List<PackData> packs = new List<PackData>();

	[XmlIgnore]
	public List<ShopConfigItem> items = new List<ShopConfigItem>();

	private readonly Dictionary<string, ShopConfigItem> _itemsById = new Dictionary<string, ShopConfigItem>();

	public static ShopConfig LoadInstance()
	{
		return Utils.DeserializeObject<ShopConfig>("Assets/Configs/XML/Shop.xml");
	}

	public void AddItem(ShopConfigItem item)
	{
		if (_itemsById.ContainsKey(item.id))
		{
			items.Remove(_itemsById[item.id]);
		}
		_itemsById[item.id] = item;
		items.Add(item);
	}

	public ShopConfigItem FindItemById(string id)
	{
		ShopConfigItem item;
		if (id != null && _itemsById.TryGetValue(id, out item))
		{
			return item;
		}
		return null;
	}

	public List<T> GetItemsByType<T>() where T : ShopConfigItem
	{
		List<T> result = new List<T>();
		foreach (ShopConfigItem item in items)
		{
			if (item.GetType() == typeof(T))
			{
				result.Add((T)item);
			}
		}
		return result;
	}

	public List<ShopConfigItem> GetItemsByType(Type type)
	{
		return items.FindAll(item => item.GetType() == type);
	}

	public List<T> GetItemsByBaseType<T>() where T : ShopConfigItem
	{
		List<T> result = new List<T>();
		foreach (ShopConfigItem item in items)
		{
			if (item is T)
			{
				result.Add((T)item);
			}
		}
		return result;
	}

	public ShopConfigGroup FindGroup(string id)
	{
		return FindGroup(groups, id);
	}

	private static ShopConfigGroup FindGroup(List<ShopConfigGroup> list, string id)
	{
		if (list == null)
		{
			return null;
		}
		foreach (ShopConfigGroup group in list)
		{
			if (group.id == id)
			{
				return group;
			}
			ShopConfigGroup found = FindGroup(group.groups, id);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
