/*
 * Shows a popup when the player lacks energy. It counts down the energy manager's timer and sells
 * a full energy restore for hard currency. Awake finds its labels and buttons by path, places a
 * copy of the extra-energy block and looks up the full-restore shop item. Start prices the restore
 * button and sets the icon from the energy IAP item. Init(int) switches to timer mode, after which
 * Update refreshes the timer each frame and closes the popup once energy is full; Init(string)
 * shows only a title.
 */
using UnityEngine;

public class EnergyStatesPopup : BasePopup
{
    private const string ENERGY_FULL_RESTORE_ID = "Energy_Full_Restore";

    /// <summary>
    /// Prefab that Awake instantiates once under the RestoreNowMoneyBlock transform.
    /// </summary>
    public ExtraEnergyBlock _extraEbnergyBlock;

    private UILabelCustom _timerLabel;
    private UILabelCustom _timerErrorLabel;
    private UILabelCustom _infoLabel;
    private UILabel _titleLable;
    private Transform _subTitle;
    private UIMainButton _restoreNowButton;
    private ShopItemImage _shopItemImage;

    /// <summary>
    /// Timer seen on the previous Update, used by SetTimerBlockState to flip the timer and error
    /// labels only when a timer appears or disappears.
    /// </summary>
    private ServerTimer _cashedTimer;
    /// <summary>
    /// Starts at -1 so the first timer always writes the label. It holds only the seconds
    /// component, so the text is rebuilt when that value changes.
    /// </summary>
    private long _cashedTimerSeconds = -1;
    /// <summary>
    /// -1 means title-only mode, set by Init(string); Update then skips the timer refresh and the
    /// auto-close.
    /// </summary>
    private int _neccesaryEnergy = -1;

    private EnergyShopItem _energyShopItem;

    public static EnergyStatesPopup Open()
    {
        return NUIWindow.Open<EnergyStatesPopup>();
    }

    public override bool IsCached()
    {
        return false;
    }

    public override float GetFadeAlpha()
    {
        return 1.0f;
    }

    public override float GetAnimationDuration()
    {
        return 0f;
    }

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<EnergyStatesPopup>();
    }

    void Awake()
    {
        Transform blockPlace = null;
        this.GetComponent<UILabelCustom>(ref _timerLabel, "Forward/Title/SubTitle/TimerLabel");
        this.GetComponent<UILabelCustom>(ref _timerErrorLabel, "Forward/Title/SubTitle/TimerErrorLabel");
        this.GetComponent<UIMainButton>(ref _restoreNowButton, "Forward/RestoreNowBlock/Button");
        this.GetComponent<Transform>(ref blockPlace, "Forward/RestoreNowMoneyBlock");
        this.GetComponent<UILabelCustom>(ref _infoLabel, "Forward/Title/SubTitle/InfoTextLabel");
        this.GetComponent<UILabel>(ref _titleLable, "Forward/Title/TitleLabel");
        this.GetComponent<Transform>(ref _subTitle, "Forward/Title/SubTitle");
        this.GetComponent<ShopItemImage>(ref _shopItemImage, "Forward/ShopItemImage");

        // The copy gets a zero local position and identity rotation under its new parent.
        ExtraEnergyBlock block = Instantiate(_extraEbnergyBlock) as ExtraEnergyBlock;
        block.transform.parent = blockPlace;
        block.transform.localPosition = Vector3.zero;
        block.transform.rotation = Quaternion.identity;

        _energyShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(ENERGY_FULL_RESTORE_ID) as EnergyShopItem;
    }

    void Start()
    {
        _restoreNowButton.SetText(UIUtil.FormatHcCurrencyString(PlayerHelper.Config.RestoreNowEnergyCostHC, true));
        _restoreNowButton.onClick += Handle_OnClick;

        IAPShopItem item = MainSingleton.ShopData.ShopConfig.FindItemById(PlayerHelper.Config.EnergyIAPProductId) as IAPShopItem;
        if (null != item)
        {
            ConsumableShopItem ci = item.CommonShopItem as ConsumableShopItem;
            if (null != ci)
            {
                _shopItemImage.Init(ci.shopIconPath, ci.shopModel, 1f, false, false);
            }
        }
    }

    /// <summary>
    /// Title-only mode: shifts the title 40 units down and hides the subtitle, including its timer
    /// and info labels.
    /// </summary>
    public void Init(string title)
    {
        _neccesaryEnergy = -1;
        _titleLable.text = title;
        _titleLable.transform.localPosition += 40 * Vector3.down;
        _subTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Timer mode: fills the timer label right away instead of waiting for the first Update, and
    /// shows the needed energy in the info text.
    /// </summary>
    public void Init(int neccesaryEnergy)
    {
        _neccesaryEnergy = neccesaryEnergy;
        _titleLable.text = Zenmetor.Localization.Strings.GetString("INSUFFICIENT ENERGY");
        SetTimerBlockState(MainSingleton.EnergyManager.Timer);
        _infoLabel.text = Zenmetor.Localization.Strings.GetStringFormat("IDS_ENERGY_STATES_INFO_TEXT", _neccesaryEnergy);
    }

    /// <summary>
    /// The check is strict less-than, so a balance equal to the cost still buys. On purchase it
    /// restores energy, spends the cost, reports the spend and the item to analytics, closes, then
    /// records the achievement and shows the bought popup.
    /// </summary>
    void Handle_OnClick()
    {
        if (MainSingleton.PlayerData.HardCurrency < PlayerHelper.Config.RestoreNowEnergyCostHC)
        {
            MainSingleton.NUI.ShowNotEnoughMoney(null, Utils.HardCurrencyName(), PlayerHelper.Config.RestoreNowEnergyCostHC);
        }
        else
        {
            MainSingleton.EnergyManager.RestoreEnergy();
            MainSingleton.PlayerData.ReduceHardCurrency(PlayerHelper.Config.RestoreNowEnergyCostHC);

            GameAnalytics.SinkHC(PlayerHelper.Config.RestoreNowEnergyCostHC, _energyShopItem.id, _energyShopItem.NameForAnalytics, _energyShopItem.ItemCategoryForAnalytics, _energyShopItem.RegionNumberForAnalytics.ToString());

            GameAnalytics.ReceiveItem(_energyShopItem);
            CloseSafely();

            AchievementsManager.PurchaseEnergy();
            MainSingleton.NUI.ShowItemBoughtPopup(_energyShopItem);
        }
    }

    /// <summary>
    /// Closes by invoking the close button's onClick handler, if one is set, so whatever action the
    /// owner attached there also runs.
    /// </summary>
    private void CloseSafely()
    {
        if (null != _closeButton.onClick)
            _closeButton.onClick();
    }

    void Update()
    {
        // The restore button stays disabled while energy is at or above the maximum, in both
        // modes.
        _restoreNowButton.isDisabled = MainSingleton.PlayerData.EnergySum >= PlayerHelper.EnergyMax;

        if (_neccesaryEnergy == -1)
        {
            return;
        }

        // In timer mode the popup closes itself once the player has full energy.
        if (_neccesaryEnergy != -1 && MainSingleton.EnergyManager.IsEnoughEnergy(PlayerHelper.EnergyMax))
        {
            CloseSafely();
            return;
        }

        SetTimerBlockState(MainSingleton.EnergyManager.Timer);
        // Cached after SetTimerBlockState so that call still compared against the previous frame's
        // timer.
        _cashedTimer = MainSingleton.EnergyManager.Timer;
    }

    /// <summary>
    /// A timer appearing after a null cached one turns on the timer label, and one disappearing
    /// switches to the error label. Under one hour the text is minutes:seconds; for example, 1h 5m
    /// 7s of rest time uses the hours:minutes:seconds form with hours floored from TotalHours.
    /// </summary>
    void SetTimerBlockState(ServerTimer timer)
    {
        if (null != timer)
        {
            if (null == _cashedTimer) { SetTimerLabelsActiveFlag(true); }

            System.TimeSpan ts = timer.RestTime;
            if (_cashedTimerSeconds != ts.Seconds)
            {
                _cashedTimerSeconds = ts.Seconds;
                if (1 > ts.TotalHours)
                {
                    _timerLabel.text = Zenmetor.Localization.Strings.GetString("MORE IN") + " " +
                        Zenmetor.Localization.Strings.GetStringFormat("{0}:{1}", ts.Minutes, Util.GetNumberWithZero(ts.Seconds));
                }
                else
                {
                    _timerLabel.text = Zenmetor.Localization.Strings.GetString("MORE IN") + " " +
                        Zenmetor.Localization.Strings.GetStringFormat("{0}:{1}:{2}", Mathf.FloorToInt((float)ts.TotalHours), Util.GetNumberWithZero(ts.Minutes), Util.GetNumberWithZero(ts.Seconds));
                }
            }
        }
        else if(null == timer && null != _cashedTimer)
        {
            SetTimerLabelsActiveFlag(false);
        }
    }

    /// <summary>
    /// The timer label and the error label are always set opposite to each other.
    /// </summary>
    private void SetTimerLabelsActiveFlag(bool flag)
    {
        _timerLabel.gameObject.SetActive(flag);
        _timerErrorLabel.gameObject.SetActive(!flag);
    }

    /// <summary>
    /// Removes the click handler that Start subscribed.
    /// </summary>
    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (null != _restoreNowButton)
        {
            _restoreNowButton.onClick -= Handle_OnClick;
        }
    }
}
