/*
 * Builds an in-mission store popup that offers a fixed pair of consumable shop items.
 * InMissionStoreContext looks both items up by id in the shop config and hands them out by index.
 * InMissionStorePopup.Open creates the window, and OnActivate attaches the title and sets a 1600
 * by 1000 size. Init then sets the title and lays out one buy button per item across the popup's
 * width, plus a preview plate for the first item. A buy button purchases when the player has
 * enough of the item's currency, closes the popup, runs the caller's callback and shows a HUD
 * message; otherwise it opens the not-enough-money notice.
 */
using Zenmetor.Localization;
using UnityEngine;

public class InMissionStoreContext
{
    /// <summary>
    /// The slot count is fixed: the constructor fills exactly two entries, and the popup lays out
    /// this many buttons.
    /// </summary>
    private const int _itemsCount = 2;

    private System.Type _type;
    private ConsumableShopItem[] _item = new ConsumableShopItem[_itemsCount];

    public InMissionStoreContext(string firstItemID, string secondItemID)
    {
		// The as cast yields null when the id matches an item that is not a ConsumableShopItem.
		_item[0] = MainSingleton.ShopData.ShopConfig.FindItemById(firstItemID) as ConsumableShopItem;
		_item[1] = MainSingleton.ShopData.ShopConfig.FindItemById(secondItemID) as ConsumableShopItem;
    }

    public int GetItemCount()
    {
        return _itemsCount;
    }

    public ConsumableShopItem GetItemByIndex(int index)
    {
        // An index outside 0..1 returns null instead of throwing.
        if (index < 0 || index >= _itemsCount)
            return null;
        else
            return _item[index];
    }
}

public class InMissionStorePopup : BasePopup
{
    private UIPopupTitle _title;

    private InMissionStoreContext _context;
    
    public static InMissionStorePopup Open()
    {
        return NUIWindow.Open<InMissionStorePopup>(null);
    }

    void Awake()
    {
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        _title = AttachElement<UIPopupTitle>("PopupTitle", transform);
        SetZOrder(_title, -1);
        // The title is anchored 60 units down from the top of the background, and SetZOrder(-1)
        // changes its draw order.
        LayoutAbsolute(_title, UIAnchorCustom.Side.Top, 0, -60, _background);

        SetSize(1600, 1000);
    }

    public void Init(string title, InMissionStoreContext context, System.Action actionAfterPurchase)
    {
        SetTitle(title.ToUpper());
        _context = context;

        // Each item gets an equal share of the width. With width 1600 and two items, itemWidth is
        // 800, so the first button's x is the popup's world x - 800 + 400 = x - 400. The second is
        // 800 further along, at x + 400.
        float itemWidth = width / _context.GetItemCount();
        Vector3 itemDefaultPos = transform.position;
        itemDefaultPos = new Vector3(itemDefaultPos.x - width / 2 + itemWidth / 2, 0, 0);

        for (int i = 0; i < _context.GetItemCount(); ++i)
        {
            var shopItem = _context.GetItemByIndex(i);

            // Only the first item gets the preview plate, placed at the popup's centre rather than
            // in its own column.
            if (i == 0)
            {
                GameObject plate = Resources.Load("Plates/PackShopItemContentPlate") as GameObject;
                GameObject go = Instantiate(plate) as GameObject;
                go.transform.parent = transform;
                Util.Reset(go.transform);
                go.transform.localPosition = new Vector3(0, 60, -50);
                if (go.gameObject.GetComponentInChildren<UIDragPanelContents>())
                    Destroy(go.gameObject.GetComponentInChildren<UIDragPanelContents>());
                var controller = go.GetComponent<PackShopItemContentPlate>();
                controller.Init(shopItem, 0);

                //HIDE BACKGROUND
                foreach (var temp in go.GetComponentsInChildren<UISprite>())
                {
                    // Every sprite in the plate is made fully transparent, not just the
                    // background, while its labels stay visible.
                    temp.color = new Color(0f, 0f, 0f, 0f);
                }
                foreach (var temp in go.GetComponentsInChildren<UISpriteCustom>())
                {
                    temp.color = new Color(0f, 0f, 0f, 0f);
                }
                foreach (var temp in go.GetComponentsInChildren<UILabel>())
                {
                    if (temp.name == "Name")
                    {
                        temp.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        // The Name label is straightened and moved to a fixed spot, and Power
                        // keeps its x and y; both end up at z -40.
                        temp.transform.localPosition = new Vector3(65.5f, -252.91f, -40);
                    }
                    if (temp.name == "Power")
                    {
                        temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y, -40);
                    }
                }
            }

            var buyButton = Util.CreateGameObject("BuyButton2");
            {
                if (buyButton != null)
                {
                    var script = buyButton.GetComponent<UIBuyButton>();
                    Util.SetParentAndReset(script.cachedTransform, transform);
                    // Buttons sit in a row 370 units below the centre, spaced one itemWidth apart.
                    Util.SetLocal(script.cachedTransform, itemDefaultPos.x + i * itemWidth, -370, -5);
                    script.SetWidth(560);
                    script.SetupWithBasePrice(shopItem);

                    var label = Utils.FindComponent<UILabel>(script.gameObject, "Label3");
                    if (label)
                    {
                        // With a count of 5, the label shows the localized BUY string followed by
                        // " X5".
                        label.text = Strings.GetString("BUY") + " X" + shopItem.count;
                    }
                    // shopItem is declared inside the loop, so each button's handler keeps its own
                    // item.
                    script.onClick = () =>
                    {
                        if (MainSingleton.PlayerData.IsEnoughMoney(shopItem.currency, shopItem.price))
                        {
                            shopItem.Purchase();
                            // The popup closes before the caller's callback runs and the HUD
                            // message is shown.
                            Close();
                            if (actionAfterPurchase != null)
                            {
                                actionAfterPurchase();
                            }
                            HUD_Controller.ShowMessage(HUD_Message.MessagePriority.LOW, Strings.GetStringFormat("{0} X{1} PURCHASED", shopItem.name, shopItem.count), 2f);
                        }
                        else
                        {
                            MainSingleton.NUI.ShowNotEnoughMoney(null, shopItem.currency, shopItem.price);
                        }
                    };
                }
            }
        }
    }

    public override void SetSize(float width, float height)
    {
        // Only forwards to the base class; any extra sizing for this popup would go here.
        base.SetSize(width, height);
    }

    public void SetTitle(string text)
    {
        if (_title != null)
        {
            _title.label.text = text;
            // An empty title hides the title element through alpha 0 instead of removing it.
            _title.SetAlpha(text != string.Empty ? 1 : 0);
        }
    }
}
