using System.Xml.Serialization;

public abstract class ShopConfigItem : IShopItem
{
	[XmlAttribute("id")]
	public string _id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("order")]
	public int? order;

	[XmlAttribute("visible")]
	public bool? visible;

	[XmlIgnore]
	public string id
	{
		get { return _id; }
		set { _id = value; }
	}

	public virtual string name
	{
		get { return Zenmetor.Localization.Strings.GetString(nameId); }
	}

	public virtual bool readyToShow
	{
		get { return true; }
	}

	public abstract ShopConfigItem Clone();

	public virtual void Override(ShopConfigItem other)
	{
		OverrideValue(ref other._id, _id);
		OverrideValue(ref other.nameId, nameId);
		OverrideValue(ref other.order, order);
		OverrideValue(ref other.visible, visible);
	}

	public abstract void Purchase();

	public static void OverrideValue<T>(ref T field, T value) where T : class
	{
		if (value != null)
		{
			field = value;
		}
	}

	public static void OverrideValue<T>(ref T? field, T? value) where T : struct
	{
		if (value.HasValue)
		{
			field = value;
		}
	}
}
