/*
 * Shows a popup when the player lacks a currency, in one of four layouts picked by Theme, and
 * sends its buttons to places where more can be earned or bought. Open gets the window from
 * NUIWindow and then calls Init. Init hides every layout and shows the chosen one. It writes the
 * missing amount into that layout's label and fills its icon either from the passed texture or
 * from a shop model image built by ShowShopModelCamera. Awake must have filled the fields and
 * click handlers before Init runs, and Start later applies the default button styles.
 */
using UnityEngine;

public class InsufficientFundsPopup : NUIPopup
{
    public enum Theme { Soft, HardLucky, HardStrict, Axis }

    /// <summary>
    /// Icon height in UI units when a texture is passed; Init derives the width from the texture's
    /// aspect ratio.
    /// </summary>
    const int ItemImageHeight = 512;

    /// <summary>
    /// Root objects of the four layouts; Init leaves only the one matching the requested theme
    /// active.
    /// </summary>
    Transform 
        _axisTheme,
        _softTheme,
        _hardLuckyTheme,
        _hardStrictTheme;

    UILabel
        _axisMoreToPurchaseLabel,
        _softMoreToPurchaseLabel,
        _hardLuckyMoreToPurchaseLabel,
        _hardStrictMoreToPurchaseLabel;

    UITexture 
        _axisItemIcon,
        _softItemIcon,
        _hardLuckyItemIcon,
        _hardStrictItemIcon;

    /// <summary>
    /// HardStrict has a single button while the other themes have two; their click handlers are
    /// assigned in Awake.
    /// </summary>
    UIMainButton _axisButton1, _axisButton2, _softButton1, _softButton2, _hardLuckyButton1, _hardLuckyButton2, _hardStrictButton1;

    UISimpleButton _closeButton;

    /// <summary>
    /// Texture passed to Open; when null, Init builds the icon from a shop model prefab instead.
    /// OnDeactivate clears it again.
    /// </summary>
    Texture _itemModelTexture;

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<InsufficientFundsPopup>();
    }

    /// <summary>
    /// Passes no texture, so the chosen theme's icon shows a shop model and its label uses the
    /// shorter MORE text.
    /// </summary>
    public static InsufficientFundsPopup Open(Theme theme, int amount)
    {
        return NUIWindow.Open<InsufficientFundsPopup>().Init(theme, amount, null);
    }

    public static InsufficientFundsPopup Open(Theme theme, int amount, Texture itemModelTexture)
    {
        return NUIWindow.Open<InsufficientFundsPopup>().Init(theme, amount, itemModelTexture);
    }

    /// <summary>
    /// Relies on the fields Awake fills. amount is the shortfall, and it is formatted into the
    /// label as given.
    /// </summary>
    InsufficientFundsPopup Init(Theme theme, int amount, Texture itemModelTexture)
    {
        _itemModelTexture = itemModelTexture;

        // Unity's bool conversion treats a null or destroyed texture as false, giving ratio 1.
        // Example: a 1024x512 texture gives 2, so the icon is sized 1024x512; a 256x512 texture
        // gives 0.5 and 256x512.
        float aspectRatio = _itemModelTexture ? ((float)_itemModelTexture.width / (float)_itemModelTexture.height) : 1f;

        // Hide all layouts first so only the theme chosen below stays visible.
        _axisTheme.gameObject.SetActive(false);
        _softTheme.gameObject.SetActive(false);
        _hardLuckyTheme.gameObject.SetActive(false);
        _hardStrictTheme.gameObject.SetActive(false);

        switch (theme)
        {
            case Theme.Axis: // Получить алмазы
                _axisTheme.gameObject.SetActive(true);
                // With a texture, the icon shows it at ItemImageHeight and the label ends with
                // MORE TO PURCHASE; without one, the icon comes from a shop model and the label
                // ends with MORE. The other three cases follow the same pattern, each with its own
                // fields, currency name and model prefab.
                if (_itemModelTexture)
                {
                    UIUtil.SetSize(_axisItemIcon, (int)(aspectRatio * ItemImageHeight), ItemImageHeight);
                    UIUtil.SetTexture(_axisItemIcon, _itemModelTexture);

                    // [A4A4A4] is an NGUI color tag, so the localized words after the formatted
                    // amount are drawn grey.
                    _axisMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.GemsCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE TO PURCHASE");
                }
                else
                {
                    ShowShopModelCamera(_axisItemIcon, "GemsShopModelCamera1");
                    _axisMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.GemsCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE");
                }

                // During gameplay the lucky wheel button is shown disabled, and OnLuckyWheel also
                // ignores clicks then.
                _axisButton2.SetStyle(LevelRoot.IsGameplayStarted ? UIMainButton.Style.Disabled : UIMainButton.Style.Positive);

                break;
            case Theme.Soft: // Получить варкэш
                _softTheme.gameObject.SetActive(true);
                if (_itemModelTexture)
                {
                    UIUtil.SetSize(_softItemIcon, (int)(aspectRatio * ItemImageHeight), ItemImageHeight);
                    UIUtil.SetTexture(_softItemIcon, _itemModelTexture);

                    _softMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.SoftCurrencyName(), true) + " [A4A4A4]" 
                        + Zenmetor.Localization.Strings.GetString("MORE TO PURCHASE");
                }
                else
                {
                    ShowShopModelCamera(_softItemIcon, "SoftShopModelCamera1");
                    _softMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.SoftCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE");
                }

                // Same rule as the Axis case, except the allowed style here is Normal rather than
                // Positive.
                _softButton2.SetStyle(LevelRoot.IsGameplayStarted ? UIMainButton.Style.Disabled : UIMainButton.Style.Normal);

                break;
            case Theme.HardLucky: // Получить голд
                _hardLuckyTheme.gameObject.SetActive(true);
                if (_itemModelTexture)
                {
                    UIUtil.SetSize(_hardLuckyItemIcon, (int)(aspectRatio * ItemImageHeight), ItemImageHeight);
                    UIUtil.SetTexture(_hardLuckyItemIcon, _itemModelTexture);

                    _hardLuckyMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.HardCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE TO PURCHASE");
                }
                else
                {
                    ShowShopModelCamera(_hardLuckyItemIcon, "GoldShopModelCamera1");
                    _hardLuckyMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.HardCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE");
                }
                
                // In this theme the lucky wheel is Button1, so that is the button disabled during
                // gameplay.
                _hardLuckyButton1.SetStyle(LevelRoot.IsGameplayStarted ? UIMainButton.Style.Disabled : UIMainButton.Style.Normal);

                break;
            case Theme.HardStrict: // покупка голды
                // No button style is set here; this theme's only button opens the bank, whose
                // handler also acts during gameplay.
                _hardStrictTheme.gameObject.SetActive(true);
                if (_itemModelTexture)
                {
                    UIUtil.SetSize(_hardStrictItemIcon, (int)(aspectRatio * ItemImageHeight), ItemImageHeight);
                    UIUtil.SetTexture(_hardStrictItemIcon, _itemModelTexture);

                    _hardStrictMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.HardCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE TO PURCHASE");
                }
                else
                {
                    ShowShopModelCamera(_hardStrictItemIcon, "GoldShopModelCamera1");
                    _hardStrictMoreToPurchaseLabel.text = UIUtil.FormatCurrencyString(amount, Utils.HardCurrencyName(), true) + " [A4A4A4]"
                        + Zenmetor.Localization.Strings.GetString("MORE");
                }
                break;
        }

        return this;
    }


    /// <summary>
    /// Builds a shop item image from prefabs and copies its texture and scale into target. The
    /// helper object is parented beside target, not under it, and sits 10000 units up in its
    /// parent's local space. Its Init receives the ShopModelCameraDDay component of the named
    /// prefab under ShopItems/Models. If either resource path fails to load, the cast yields null
    /// and the next call on it throws.
    /// </summary>
    void ShowShopModelCamera(UITexture target, string prefabName)
    {
        GameObject imagePrefab = Resources.Load("Plates/ShopItemImagePrefab") as GameObject;
        GameObject cameraImage = Instantiate(imagePrefab, Vector3.zero, Quaternion.identity) as GameObject;

        ShopItemImage shopItemImage = cameraImage.GetComponent<ShopItemImage>();
        shopItemImage.transform.parent = target.transform.parent;
        shopItemImage.transform.localScale = Vector3.one;
        shopItemImage.transform.localPosition = Vector3.up * 10000f;

        GameObject prefab = Resources.Load("ShopItems/Models/" + prefabName) as GameObject;
        shopItemImage.Init(prefab.GetComponent<ShopModelCameraDDay>(), false);

        // The copy happens after Init, so it uses whatever scale and texture itemImage holds once
        // Init returns.
        target.transform.localScale = shopItemImage.itemImage.transform.localScale;
        target.mainTexture = shopItemImage.itemImage.mainTexture;
    }

    /// <summary>
    /// Binds every field to a child by its hierarchy path. The paths must match the popup prefab,
    /// because Init, Start and the handlers use these fields without null checks.
    /// </summary>
    void Awake()
    {
        
        GetComponent(ref _axisTheme,            "Themes/Axis");
        GetComponent(ref _softTheme,            "Themes/Soft");
        GetComponent(ref _hardLuckyTheme,       "Themes/HardLucky");
        GetComponent(ref _hardStrictTheme,      "Themes/HardStrict");

        GetComponent(ref _closeButton, "CloseButton");
        // += adds Close to the close button's handlers. The buttons below use =, which replaces
        // any handler already assigned.
        _closeButton.onClick += Close;

        GetComponent(ref _axisMoreToPurchaseLabel,  "Themes/Axis/UpperText/MoreToPurchaseText");
        GetComponent(ref _softMoreToPurchaseLabel,  "Themes/Soft/UpperText/MoreToPurchaseText");
        GetComponent(ref _hardLuckyMoreToPurchaseLabel, "Themes/HardLucky/UpperText/MoreToPurchaseText");
        GetComponent(ref _hardStrictMoreToPurchaseLabel, "Themes/HardStrict/UpperText/MoreToPurchaseText");

        GetComponent(ref _axisItemIcon, "Themes/Axis/Icon");
        GetComponent(ref _softItemIcon, "Themes/Soft/Icon");
        GetComponent(ref _hardLuckyItemIcon, "Themes/HardLucky/Icon");
        GetComponent(ref _hardStrictItemIcon, "Themes/HardStrict/Icon");

        GetComponent(ref _axisButton1,          "Themes/Axis/Button1");
        GetComponent(ref _axisButton2,          "Themes/Axis/Button2");
        GetComponent(ref _softButton1,          "Themes/Soft/Button1");
        GetComponent(ref _softButton2,          "Themes/Soft/Button2");
        GetComponent(ref _hardLuckyButton1,     "Themes/HardLucky/Button1");
        GetComponent(ref _hardLuckyButton2,     "Themes/HardLucky/Button2");
        GetComponent(ref _hardStrictButton1,    "Themes/HardStrict/Button1");

        // Actions per theme: Axis offers diamond missions and the wheel, Soft offers missions and
        // the wheel, HardLucky offers the wheel and the bank, and HardStrict offers only the bank.
        _axisButton1.onClick = OnPlayDiamondMissions;
        _axisButton2.onClick = OnLuckyWheel;

        _softButton1.onClick = OnPlayMissions;
        _softButton2.onClick = OnLuckyWheel;

        _hardLuckyButton1.onClick = OnLuckyWheel;
        _hardLuckyButton2.onClick = OnGetMoreNow;

        _hardStrictButton1.onClick = OnGetMoreNow;
    }

    /// <summary>
    /// Runs once per instance, before its first Update. The diamond mission button is Normal only
    /// when a mission with diamonds is found; the lookup's change to regionId is not kept here.
    /// </summary>
    void Start()
    {
        int regionId = MainSingleton.PlayerData.CurrentRegion;
        _axisButton1.SetStyle(Singleton<MissionsHelper>.Instance.FindMissionWithDiamonds(ref regionId) != null
            ? UIMainButton.Style.Normal
            : UIMainButton.Style.Disabled);

        _axisButton2.SetStyle(UIMainButton.Style.Positive);
        _softButton1.SetStyle(UIMainButton.Style.Normal);
        _softButton2.SetStyle(UIMainButton.Style.Positive);
        _hardLuckyButton1.SetStyle(UIMainButton.Style.Normal);
        _hardLuckyButton2.SetStyle(UIMainButton.Style.Positive);
        _hardStrictButton1.SetStyle(UIMainButton.Style.Positive);
    }

    protected override void OnActivate()
    {
        GameObject shopScreenObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        GameObject shopScreenObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
        // Drops the reference to the caller's texture while the popup is inactive.
        _itemModelTexture = null;
        base.OnDeactivate();
    }

    void Update()
    {
    }

    /// <summary>
    /// Sends the player to the map with a diamond mission selected. FindMissionWithDiamonds may
    /// change regionId through ref, and that region becomes the player's current region before the
    /// map view opens.
    /// </summary>
    void OnPlayDiamondMissions()
    {
        if (LevelRoot.IsGameplayStarted)
            return;

        int regionId = MainSingleton.PlayerData.CurrentRegion;
        MissionData diamondMission = Singleton<MissionsHelper>.Instance.FindMissionWithDiamonds(ref regionId);

        if (diamondMission == null)
            return;

        MainSingleton.PlayerData.CurrentRegion = regionId;
        MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
        Close();

        // Runs after the switch to the map view and Close. The cast expects NUI.screen to be a
        // MissionsScreen at that point and throws otherwise.
        if (diamondMission != null)
            ((MissionsScreen)MainSingleton.NUI.screen).SelectMission(diamondMission);
    }

    /// <summary>
    /// Ignored during gameplay; otherwise it switches to the map view and closes the popup.
    /// </summary>
    void OnPlayMissions()
    {
        if (LevelRoot.IsGameplayStarted)
            return;

        MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
        Close();
    }

    /// <summary>
    /// Opens the shop's mystery box section and closes the popup; ignored while gameplay is
    /// running.
    /// </summary>
    void OnLuckyWheel()
    {
        if (LevelRoot.IsGameplayStarted)
            return;

        MainSingleton.NUI.OpenShopScreenMysteryBoxes();
        Close();
    }

    /// <summary>
    /// The only handler that also acts during gameplay. The popup closes whether or not TryToOpen
    /// opens the bank.
    /// </summary>
    void OnGetMoreNow()
    {
        BankPopup.TryToOpen("GetMoreNow");
        Close();
    }
}
