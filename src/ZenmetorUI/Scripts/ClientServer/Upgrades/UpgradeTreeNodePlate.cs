/*
 * The abstract base for a clickable node plate in an upgrade tree. UpdateState derives a State
 * from the upgrade manager's record for this entity and node, or from the node's own lock and
 * completion checks, and calls the subclass's OnStateChanged on each change. Buy charges and
 * starts an upgrade, opens the chance popup for a breakthrough node's first price, or finishes a
 * running upgrade for hard currency. The selected property animates the selection sprite and the
 * plate scale. Awake must run before Init, because Init uses the animations Awake creates and sets
 * _setting, which scale, width and selected read.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

public abstract class UpgradeTreeNodePlate : NUIElement
{
    public enum State
    {
        Locked = 0,
        Available,
        Upgrading,
        Upgraded,
    }

    public UpgradeTreeData.NodeData node { get; private set; }
    public string                   entityId { get; private set; }
    public bool                     stateChanged { get; set; }
    /// <summary>
    /// These three flags are cleared whenever the plate becomes selected.
    /// </summary>
    public bool                     justCompleted = false;
    public bool                     justFailed = false;
    public bool                     justSuccess = false;

    protected UISprite              _back;
    protected UISprite              _selection;
    protected UISprite              _outline;

    private UIBaseButton            _button;

    protected Vector3               _selectionOriginalScale;
    protected Vector3               _originalScale;

    private UIAnimationScaleAbsolute    _selectionScaleAnim;
    private UIAnimationScaleAbsolute    _selectScaleAnim;
    private UIAnimationAlpha            _selectionAlphaAnim;
    private UIAnimation                 _selectionBreathAnim;
    /// <summary>
    /// Starts true so that Init's selected = false passes the change check and runs the deselect
    /// animations to normal size.
    /// </summary>
    private bool                        _selected = true;

    protected UpgradeManager.Upgrade    _upgrade;

    public UpgradeNodesSettings.UpgradeTypeSetting Setting
    {
        get { return _setting; }
    }

    public float scale
    {
        get { return _selected ? _setting.scaleSelected : _setting.scale; }
    }

    public float width
    {
        // The width is the back sprite's width times the current selection-dependent scale. Branch
        // placement reads it.
        get { return UIUtil.GetWidth(_back) * scale; }
    }

    public State state { get; private set; }

    public UpgradeManager.Upgrade GetUpgrade()
    {
        return _upgrade;
    }

    /// <summary>
    /// True only for an upgrade record whose completion animation has not yet been shown.
    /// </summary>
    public bool ShouldPlayComplete()
    {
        return _upgrade != null && !_upgrade.completePlayed;
    }

    protected virtual void Awake()
    {
        GetComponent(ref _back, "Back");
        GetComponent(ref _selection, "Selection");
        GetComponent(ref _outline, "Outline");

        stateChanged = false;

        // The prefab scales are captured before Init multiplies them. All later scaling is
        // computed from these captured values.
        _originalScale = transform.localScale;
        _selectionOriginalScale = _selection.cachedTransform.localScale;

        _selectionBreathAnim = _selection.gameObject.GetComponent<UIAnimationAlpha>(); //Not accessible by id.

        _selectionScaleAnim = _selection.gameObject.AddComponent<UIAnimationScaleAbsolute>();
        _selectionAlphaAnim = _selection.gameObject.AddComponent<UIAnimationAlpha>();
        _selectionScaleAnim.destroyOnFinish = false;
        _selectionAlphaAnim.destroyOnFinish = false;

        _button = GetComponent<UIBaseButton>();
        // Button clicks are forwarded to onClick with this plate, and only when a handler is
        // attached.
        _button.onClick += delegate {
            if(onClick != null)
            {
                onClick(this);
            }
        };

        _selectScaleAnim = UIAnimationUtil.GetUIAnimationsById(_button, "select") as UIAnimationScaleAbsolute; 

    }

    public virtual void Init(UpgradeTreeData.NodeData node_, string entity, UpgradeNodesSettings settings)
    {
        node = node_;
        entityId = entity;

        _settings = settings;
        // The per-type setting is chosen by the node's upgrade type.
        _setting = _settings.GetSetting(node.GetUpgradeType());
        selected = false;
        _selectionAlphaAnim.Stop();

        transform.localScale = _originalScale * _setting.scale;

        // fromInit forces OnStateChanged even when the derived state equals the default Locked.
        UpdateState(fromInit: true);
        UpdateVisual();
    }

    public virtual bool CanBeSelected()
    {
        return true;
    }

    public bool selected
    {
        get
        {
            return _selected;
        }

        set
        {
            // Runs only on an actual change. It fades the selection sprite in or out and animates
            // the plate from its current scale to the selected or normal target.
            if (_selected != value)
            {
                if (_selectionBreathAnim != null)
                {
                    _selectionBreathAnim.Stop();
                }

                _selected = value;

                _selectionAlphaAnim.Setup(_selected ? 0 : 1, _selected ? 1 : 0, 0, 0.4f, Interpolators.EasingType.Linear).Play();
                _selectScaleAnim.Setup(transform.localScale, _selected ? _originalScale * _setting.scaleSelected : _originalScale * _setting.scale, 0, 0.4f, Interpolators.EasingType.Linear).ForcePlay();

                if (_selected)
                {
                    justCompleted = false;
                    justFailed = false;
                    justSuccess = false;

                    // Inside this branch _selected is true, so the selection sprite grows from 0.1
                    // to its original scale. The breath animation resumes after 0.5s.
                    _selectionScaleAnim.Setup(_selectionOriginalScale * (_selected ? 0.1f : 1f), _selectionOriginalScale * (_selected ? 1f : 0.1f), 0, 0.4f, Interpolators.EasingType.ExponentialOut).Play();

                    if (_selectionBreathAnim != null)
                    {
                        _selectionBreathAnim.delayBeforeStart = 0.5f;
                        _selectionBreathAnim.Play();
                    }
                } 
                PlaySelected(!_selected);
            }
        }
    }

    protected UpgradeNodesSettings              _settings;
    protected UpgradeNodesSettings.UpgradeTypeSetting _setting;

    public void Buy1()
    {
        Buy(true);
    }

    public void Buy2()
    {
        Buy(false);
    }

    /// <summary>
    /// Only one upgrade per entity may be in progress at a time. A breakthrough node's first price
    /// only checks funds and opens the chance popup, and nothing is charged here. In Upgrading
    /// state, Buy instead tries an instant completion. The state is re-read in every case.
    /// </summary>
    public virtual void Buy(bool firstPrice)
    {
        if (state == State.Available)
        {
            if (MainSingleton.UpgradeManager.GetUpgradesInProcessCount(entityId) > 0)
            {
                MainSingleton.NUI.ShowInfoPopup(Strings.GetString("You must finish researching other node."));
            }
            else if (IsBreakthroughNode() && firstPrice)
            {
                if (CheckEnoughRunUpgradeMoney(firstPrice))
                {
                    ChanceUpgradePopup popup = ChanceUpgradePopup.Open();
                    popup.Init(this);
                }
            }
            else
            {
                TryRunUpgrade(firstPrice);
            }
        }
        else if (state == State.Upgrading)
        {
            InstantUpgrade();
        }

        UpdateState();
    }

    /// <summary>
    /// The currency and price are taken from the first or second pair. On a shortfall, the
    /// not-enough-money popup is shown.
    /// </summary>
    private bool CheckEnoughRunUpgradeMoney(bool firstPrice)
    {
        PlayerData pd = MainSingleton.PlayerData;
        string currency = firstPrice ? node.currency1 : node.currency2;
        int price = firstPrice ? node.price1 : node.price2;
        bool result = pd.IsEnoughMoney(currency, price);

        if (!result)
        {
            MainSingleton.NUI.ShowNotEnoughMoney(null, currency, price);
        }

        return result;
    }

    private bool CheckEnoughInstantUpgradeMoney()
    {
        PlayerData pd = MainSingleton.PlayerData;
        bool result = pd.IsEnoughMoney(Utils.HardCurrencyName(), node.instantHC);

        if (!result)
        {
            MainSingleton.NUI.ShowNotEnoughMoney(null, Utils.HardCurrencyName(), node.instantHC);
        }

        return result;
    }

    private void ShowInstantUpgradePopup()
    {
        InfoPopup dlg = InfoPopup.Open();
        dlg.Init(Strings.GetString("Info"), Strings.GetString("Would like to instant upgrade?"));
        dlg.AddButton(
            string.Format("{0} ({1} {2})", Strings.GetString("IDS_YES_BTN"), node.instantHC, Strings.GetString("HC")),
            UIMainButton.Style.Positive, InstantUpgrade);
        dlg.AddButton(Strings.GetString("IDS_NO_BTN"));
    }

    /// <summary>
    /// Charges the price in the matching currency kind, reports the spend and the item to
    /// analytics, and then starts the upgrade.
    /// </summary>
    private void TryRunUpgrade(bool firstPrice)
    {
        if (CheckEnoughRunUpgradeMoney(firstPrice))
        {
            WeaponShopItem WSItem = MainSingleton.ShopData.FindWeaponItemByGameId(entityId);
            MainSingleton.VIPEventsService.BlockRewardsPopups(true);
            string currency = firstPrice ? node.currency1 : node.currency2;
            int price = firstPrice ? node.price1 : node.price2;
            string itemName = string.Format("{0}_up", entityId);
            string itemType = itemName;
            string area = "WEAPON_UPGRADE";
            string subArea = (WSItem != null) ? WSItem.RegionNumberForAnalytics.ToString() : string.Empty;
            string nodeId = node.id;

            string currencyWithCapitalise = Utils.GetCurrencyAnalyticsName(currency);

            string shopContext = "STORE";
            string placement = "STORE";

            if (Utils.IsSoftCurrency(currency))
            {
                MainSingleton.PlayerData.ReduceSoftCurrency(price);
                GameAnalytics.SinkSC(price, itemName, itemType, area, nodeId, subArea);
            }
            else if (Utils.IsHardCurrency(currency))
            {
                MainSingleton.PlayerData.ReduceHardCurrency(price);
                GameAnalytics.SinkHC(price, itemName, itemType, area, nodeId, subArea);
            }
            else if (Utils.IsGemsCurrency(currency))
            {
                MainSingleton.PlayerData.ReduceGemsCurrency(price);
                GameAnalytics.SinkGC(price, itemName, itemType, area, nodeId, subArea);
            }

            GameAnalytics.ReceiveItem(itemName, area, itemType, currencyWithCapitalise, price, 1, subArea, shopContext, placement);

            RunUpgrade(firstPrice);
        }
    }

    /// <summary>
    /// Paying in hard currency completes the upgrade at once. Any other currency starts a timed
    /// upgrade.
    /// </summary>
    private void RunUpgrade(bool firstPrice)
    {
        string currency = firstPrice ? node.currency1 : node.currency2;

        if (Utils.IsHardCurrency(currency))
        {
            node.CompleteUpgrade(entityId);
        }
        else
        {
            node.RunUpgrade(entityId);
        }

        UpdateState();
    }

    public virtual void PlayUpgradeFail()
    {

    }

    /// <summary>
    /// Charges the node's instantHC, logs it as a speed-up item and completes the running upgrade.
    /// </summary>
    private void InstantUpgrade()
    {
        if (CheckEnoughInstantUpgradeMoney())
        {
            WeaponShopItem  WSItem      = MainSingleton.ShopData.FindWeaponItemByGameId(entityId);
            MainSingleton.PlayerData.ReduceHardCurrency(node.instantHC);
            string          itemName    = string.Format("{0}_speedup", entityId);
            string          itemType    = itemName;
            string          area        = "WEAPON_UPGRADE";
            string          subArea     = (WSItem != null) ? WSItem.RegionNumberForAnalytics.ToString() : string.Empty;
            string          nodeId      = node.id;
            int             price       = node.instantHC;
            GameAnalytics.SinkHC(price, itemName, itemType, area, nodeId, subArea);
            GameAnalytics.ReceiveItem(itemName, area, itemType, "HC", price, 1, subArea, "STORE", "STORE");
            node.CompleteUpgrade(entityId);
            UpdateState();
        }
    }

    /// <summary>
    /// Completes the upgrade without any charge or funds check.
    /// </summary>
    public void FreeInstantUpgrade()
    {
        node.CompleteUpgrade(entityId);
        UpdateState();
    }

    public void UpdateState()
    {
        UpdateState(false);
    }

    /// <summary>
    /// A manager record takes precedence and gives Upgrading or Upgraded. Otherwise the node's lock
    /// and completion checks decide. _upgrade keeps the last record found, even if a later lookup
    /// returns null.
    /// </summary>
    private void UpdateState(bool fromInit)
    {
        State prevState = state;

        UpgradeManager.Upgrade up = MainSingleton.UpgradeManager.GetUpgrade(entityId, node);
        if (up != null)
        {
            _upgrade = up;

            if (up.completed)
            {
                state = State.Upgraded;
            }
            else
            {
                state = State.Upgrading;
            }
        }
        else
        {
            if (node.IsLocked(entityId))
            {
                state = State.Locked;
            }
            else
            {
                state = node.IsCompleted(entityId) ? State.Upgraded : State.Available;
            }
        }

        if (prevState != state || fromInit)
        {
            OnStateChanged(fromInit);
        }
    }

    protected virtual void UpdateVisual()
    {
        // Resets the selection scale and sets the click area to 210 by 210. Subclasses call this
        // first, then draw their own parts.
        _selection.cachedTransform.localScale = _selectionOriginalScale * 1f;

        _button.boxCollider.size = new Vector3(210f, 210f, 0f) * 1f;
    }

    public bool IsUpgraded()
    {
        return state == State.Upgraded;
    }

    public bool IsUpgrading()
    {
        // Stays false outside Upgrading, so _upgrade is read only when that state was set from a
        // record.
        return (state != State.Upgrading) ? false : _upgrade.IsUpgrading();
    }

    protected abstract void OnStateChanged(bool fromInit);

    /// <summary>
    /// Does this node allow upgrade two ways (first time - with some chance of success, second time - guaranteed)
    /// </summary>
    /// <returns>True if this is breakthrough node</returns>
    public abstract bool IsBreakthroughNode();

    /// <summary>
    /// Return description for this node
    /// </summary>
    /// <returns>Plate description</returns>
    public abstract string GetDescription();

    public Action<UpgradeTreeNodePlate>         onClick;

    protected virtual void Update()
    {
    }

    public virtual void PlayCompleteAnimation()
    {

    }


    /// <summary>
    /// Only redraws the plate. The selected setter calls this after each change.
    /// </summary>
    public void PlaySelected(bool stop)
    {
        UpdateVisual();
    }
}
