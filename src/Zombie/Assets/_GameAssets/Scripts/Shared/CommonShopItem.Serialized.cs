/*
 * Maps the shop item's raw settings to XML attributes for XmlSerializer. Numbers and flags are
 * nullable, so a missing attribute stays null and the computed properties in the other part of the
 * class supply the defaults. Attributes left out of an entry stay null here as well.
 */
using System.Xml.Serialization;

public partial class CommonShopItem
{
    [XmlAttribute("gameid")]
    public string _gameId;

    [XmlAttribute("price")]
    public int? _basePrice;

    [XmlAttribute("currency")]
    public string currency;

    [XmlAttribute("price2")]
    public int? _basePrice2;

    [XmlAttribute("currency2")]
    public string currency2;


    [XmlAttribute("hidden")]
    public bool? _hidden;

    /// <summary>
    /// The sale flags are kept as text, and the isSale and isSaleWithTimer properties parse them.
    /// Any value other than a case-insensitive "true" reads as false.
    /// </summary>
    [XmlAttribute("isSale")]
    public string _isSale;

    [XmlAttribute("isSaleWithTimer")]
    public string _isSaleWithTimer;

    [XmlAttribute("salePrice")]
    public int? _salePrice;

    [XmlAttribute("saleDiscount")]
    public int? _saleDiscount;

    [XmlAttribute("salePrice2")]
    public int? _salePrice2;

    [XmlAttribute("saleDiscount2")]
    public int? _saleDiscount2;

    [XmlAttribute("unlockLevel")]
    public int? _unlockLevel;

    [XmlAttribute("firstShowRegion")]
    public int? _firstShowRegion;

    [XmlAttribute("lastShowRegion")]
    public int? _lastShowRegion;

    [XmlAttribute("notifyWhenAvailable")]
    public bool? _notifyWhenAvailable;

    [XmlAttribute("badgeId")]
    public string _badgeId;

    [XmlAttribute("badgeColor")]
    public string _badgeColor;
}
