/*
 * Shop plate for a real-money purchase. It shows the reward amount with a currency icon, the
 * price, optional subscription text, a sale or corner badge, and a loading overlay while the store
 * item is not ready. Init binds the item, picks a 3D model camera from the open BankPopup's
 * built-in list and fills the labels. Each frame, Update checks the network once, spins the
 * loader, reacts to store state changes through UpdateState, and re-anchors the currency icons to
 * the count text. Clicks pass the bound item to the base onClick.
 */
using UnityEngine;

public class IAPShopItemPlate : BaseShopItemPlate
{
    private IAPShopItem _item;
    private GameObject _saleBadge;

    private UILabel _countLabel;
    private UILabel _titleLabel;
    private UILabel _textLabel;
    private ShopItemImage _shopItemImage;

    private UISprite _cornerBadgeSprite;
    private UILabel _cornerBadgeLabel;

    private UITexture _saleBadgeSprite;
    private UILabel _saleBadgeLabel;

    private UISprite _hcIcon;
    private UISprite _scIcon;
    private UISprite _gcIcon;
    private UITexture _loadingFade;
    private UITexture _loadingCircle;

    /// <summary>
    /// The last state handled by UpdateState; each frame compares against it so the plate refreshes
    /// only when the state changes.
    /// </summary>
    private IAPShopItem.State _cachedState;
    private UIMainButton _button;
    /// <summary>
    /// Starts true so the first Update runs UpdateState even when the item's state equals the
    /// default cached value.
    /// </summary>
    private bool _forceUpdate = true;

    private GameObject _itemModelCameraPrefab;

    protected override void Awake()
    {
        base.Awake();
        _saleBadge = Utils.FindObject(gameObject, "SaleBadge");

		GetComponent(ref _countLabel, "CountLabel");
		GetComponent(ref _titleLabel, "Label3");
		GetComponent(ref _textLabel, "Label4");
        GetComponent(ref _shopItemImage, "ShopItemImage");
        GetComponent(ref _cornerBadgeLabel, "BadgeCorner/Label");
        GetComponent(ref _cornerBadgeSprite, "BadgeCorner/Sprite");
        GetComponent(ref _saleBadgeLabel, "SaleBadge/Label");
        GetComponent(ref _saleBadgeSprite, "SaleBadge/Sprite");
        GetComponent(ref _loadingFade, "LoadingFade");
        GetComponent(ref _loadingCircle, "LoadingCircle");

		GetComponent(ref _hcIcon, "HardCurrencyIcon");
        GetComponent(ref _scIcon, "SoftCurrencyIcon");
        GetComponent(ref _gcIcon, "AxisCurrencyIcon");

        _button = GetComponent<UIMainButton>();
        // Forwards clicks with the item bound by Init; nothing happens when no handler is
        // attached.
        _button.onClick += () => 
		{
            if (onClick != null)
			{
                onClick(_item);
            }						
        };

        _cornerBadgeLabel.text = string.Empty;
        _saleBadge.SetActive(false);
    }

    public override void Init(BaseShopItem item)
    {
        // Removes an existing UIPanel from the plate; Unity's Destroy takes effect at the end of
        // the frame.
        if (gameObject.GetComponent<UIPanel>())
        {
            Destroy(gameObject.GetComponent<UIPanel>());
        }

        _item =  item as IAPShopItem;

        // The model camera is the first built-in prefab of the open BankPopup whose object name
        // equals the item's shopModel. Without a BankPopup, the field keeps any earlier value.
        var bankPopupObject  = Util.FindChildWithComponent<BankPopup>(MainSingleton.NUI);
        var  bankPopup = bankPopupObject ? bankPopupObject.GetComponent<BankPopup>() : null;
        if (bankPopup)
        {
            _itemModelCameraPrefab = null;
            foreach (var cameraPref in bankPopup.builtInShopModelCameras)
            {
                // if name of prefab is shopModel then we have to load this prefab as an object 
                if (_item.shopModel == cameraPref.gameObject.name)
                {
                    _itemModelCameraPrefab = cameraPref;
                    break;
                }
            }
        }


        // Only a matched camera initialises the image here, with a flag set when the reward is GC.
        if (_itemModelCameraPrefab)
        {
            var modelCamera = _itemModelCameraPrefab.GetComponent<ShopModelCameraDDay>();
            _shopItemImage.Init(modelCamera, _item.RewardType == RewardType.GC); // and we don't need to create new big Atlas pictures of items that goes with Ddays
        }

        UpdateData();
    }

    /// <summary>
    /// Also replaces the button text with LOADING...; UpdateData writes the price back once the
    /// item becomes available.
    /// </summary>
    private void ShowLoading()
    {
        _loadingFade.gameObject.SetActive(true);
        _loadingCircle.gameObject.SetActive(true);
        _button.SetText(Zenmetor.Localization.Strings.GetString("LOADING..."));
    }

    private void HideLoading()
    {
        _loadingFade.gameObject.SetActive(false);
        _loadingCircle.gameObject.SetActive(false);
    }

    private void UpdateData()
    {        
		// Icons follow the reward's currency kind; Update later moves them beside the count text.
		_hcIcon.gameObject.SetActive(Utils.IsHardCurrency(_item.RewardId));
		_scIcon.gameObject.SetActive(Utils.IsSoftCurrency(_item.RewardId));
        _gcIcon.gameObject.SetActive(Utils.IsGemsCurrency(_item.RewardId));

        _countLabel.text = "    " + UIUtil.FormatCurrencyString(_item.RewardAmount, _item.RewardId, true);

        // On a non-Amazon build whose wallet can recommend a subscription, items whose id lacks
        // _sub drop the bonus line. Otherwise the second text is the bonus, so 20 gives 20% MORE
        // FREE, or a single space when there is no bonus.
        if (!AJavaTools.Properties.IsBuildAmazon() && GWalletHelper.IsDeviceSupported() &&
            GWalletHelper.IsSubscriptionRecommendationAvailable() && !_item.id.Contains("_sub"))
        {
            _button.SetText(_item.GetPriceAsString(), string.Empty);
        }
        else
        {
            _button.SetText(_item.GetPriceAsString(), _item.bonusPercent > 0 ? Zenmetor.Localization.Strings.GetStringFormat("{0}% MORE FREE", _item.bonusPercent) : " ");
        }

        _titleLabel.text = _item.RewardType == RewardType.SUBSCRIPTION ? Zenmetor.Localization.Strings.GetString("Monthly Subscription") : string.Empty;
        _textLabel.text = _item.RewardType == RewardType.SUBSCRIPTION ? Singleton<SubscriptionsHelper>.Instance.GetSubscriptionDescription(_item.id) : string.Empty;

        // A sale needs both the sale flag and a valid discount. The rounded discount is scaled by
        // 100, so 0.35 shows 35% OFF.
        var isOnSale = _item.IsOnSale() && _item.IsValidDiscount();
        if (isOnSale)
        {
            _saleBadge.SetActive(true);
            var roundDiscount = _item.GetRoundedDiscount();
            var percentDiscount = Mathf.RoundToInt((float)roundDiscount * 100);
            _saleBadgeLabel.text = Zenmetor.Localization.Strings.GetStringFormat("{0}% OFF", percentDiscount);			
		}
		else
		{
            _saleBadge.SetActive(false);
        }
		
        // The corner badge hides while the sale badge shows, so at most one of the two is visible.
        var bHasBadge = _item.hasBadge && !isOnSale;
		_cornerBadgeLabel.cachedTransform.parent.gameObject.SetActive(bHasBadge);
        _cornerBadgeLabel.text = _item.badge;
        _cornerBadgeSprite.color = _item.badgeColor;
    }

    private void UpdateState(bool force)
    {
        if (_item == null)
        {
            return;
        }

		// Skips all work unless the state changed or a refresh is forced.
		if (_cachedState == _item.state && !force) // no changes in state
		{
			return;
		}

        _cachedState = _item.state;
        switch (_cachedState)
        {
            case IAPShopItem.State.AvailableForPurchase:
                HideLoading();
                UpdateData();                
                break;
	
            // Undefined and UnavailableForPurchase both show the loading overlay; only
            // AvailableForPurchase hides it and refreshes the data.
            case IAPShopItem.State.Undefined:
                ShowLoading();
                break;

            case IAPShopItem.State.UnavailableForPurchase:
                ShowLoading();
                break;
        }
    }

    protected override void OnDeactivate()
    {
        if (_shopItemImage)
        {
            // Passes the deactivation on to the image through SendMessage before the base
            // handling.
            _shopItemImage.SendMessage("OnDeactivate");
        }

        base.OnDeactivate();
    }

    void Update()
    {
        // The shared NUI flag makes the no-network popup appear only once, rather than once per
        // plate or per frame.
        if (_item != null && !Utils.IsNetworkReachable() && !MainSingleton.NUI.NoNetworkWarningWasShown)
        {
            MainSingleton.NUI.ShowIAPNoNetworkPopup();
            MainSingleton.NUI.NoNetworkWarningWasShown = true;
        }
        if (_loadingCircle.gameObject.activeSelf)
        {
            // Turns the spinner in 30-degree jumps, 12 per second, one full turn per second: at
            // time 0.5 the cast gives -6, so -180 degrees.
            _loadingCircle.cachedTransform.localRotation = Quaternion.Euler(0, 0, (int) (-Time.time * 360 / 30) * 30);
        }

        // The first frame forces a full refresh; later frames react only to state changes.
        UpdateState(_forceUpdate);
		_forceUpdate = false;
		
		var pos = _countLabel.transform.localPosition;
		// Icons sit at the label's x plus 1 minus half the text width: a label at x 0 with text 80
		// wide puts them at x -39.
		pos.x += 1f - UIUtil.GetTextSize(_countLabel).x / 2f;
		_hcIcon.transform.localPosition = pos;		
		_scIcon.transform.localPosition = pos;		
		_gcIcon.transform.localPosition = pos;		
    }
}
