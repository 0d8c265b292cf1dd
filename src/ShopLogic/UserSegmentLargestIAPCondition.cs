/// <summary>
/// Tracks the most expensive in-app purchase the player has made, in US cents, and matches it
/// against one product id. The static state is shared by every instance. The static constructor
/// restores the saved product id and subscribes to purchases. A purchase replaces the record only
/// when strictly dearer, so an equal price keeps the earlier product. With nothing saved or found,
/// the id stays null.
/// </summary>
public class UserSegmentLargestIAPCondition :
    UserSegmentCondition
{
    static readonly string _largestIAPPath;

    static string _largestIAPId;
    static int _largestIAPPrice;

    string _iapId;

    public UserSegmentLargestIAPCondition(string iapId)
    {
        _iapId = iapId;
    }

    static UserSegmentLargestIAPCondition()
    {
        _largestIAPPath = "UsersSegmentation.LargestIAP";
        GameAnalytics.IAPPurchased += HandleItemReceived;
        var item = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetIAPItemByProductID(StorageHelper.ReadString(_largestIAPPath, string.Empty));
        if (item != null)
        {
            _largestIAPId = item.productId;
            _largestIAPPrice = item.realUSCentPrice;
        }
    }

    static void HandleItemReceived(IAPShopItem item)
    {
        if (item.realUSCentPrice > _largestIAPPrice)
        {
            _largestIAPPrice = item.realUSCentPrice;
            _largestIAPId = item.productId;
            StorageManagerCached.WriteCached(_largestIAPPath, item.productId);
        }
    }

    public bool Check()
    {
        return _largestIAPId == _iapId;
    }
}
