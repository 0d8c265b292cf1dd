/*
 * Plays a short reward animation after a purchase and closes itself when the animation ends. Each
 * Open overload gets the window and passes the reward to an Init overload. Mystery box parts are
 * routed into the item overloads or the amount-and-currency overload. These fill the
 * MysteryBoxItem child and, for soft and hard currency, set up a counting particle effect. Update
 * drives the timeline: it waits two frames, plays a start sound, advances the animation clock,
 * fires the particles and an end sound at 0.33 s, and finally closes the popup.
 */
using UnityEngine;


public class PurchaseSuccessPopup : NUIPopup
{
    RewardType _rewardType;
    int _rewardAmount;
    LuckyWheelRewardAnimation _luckyWheelRewardAnimation;
    CustomEarnMoneyParticleSystem _effectParticleSystem;

    /// <summary>
    /// One-shot flags so that each sound plays once per instance.
    /// </summary>
    bool _needToPlayStartSound = true;
    bool _needToPlayEndSound = true;

    /// <summary>
    /// Only Update invokes this, right after it closes the popup at the end of the animation.
    /// </summary>
    public System.Action onClose;

    /// <summary>
    /// Number of frames Update skips before the start sound and the animation clock begin.
    /// </summary>
    int _delayFrames = 2;

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<PurchaseSuccessPopup>();
    }

    /// <summary>
    /// Returns false, telling NUIWindow not to cache this popup. The flags and the frame counter
    /// above are set only when the instance is created.
    /// </summary>
    public override bool IsCached()
    {
        return false;
    }

    public static PurchaseSuccessPopup Open(IAPShopItem item)
    {
        return NUIWindow.Open<PurchaseSuccessPopup>().Init(item);
    }

    public static PurchaseSuccessPopup Open(int amount, string currency)
    {
        return NUIWindow.Open<PurchaseSuccessPopup>().Init(amount, currency);
    }

    public static PurchaseSuccessPopup Open(CommonShopItem commonShopItem)
    {
        return NUIWindow.Open<PurchaseSuccessPopup>().Init(commonShopItem);
    }

    public static PurchaseSuccessPopup Open(MysteryBoxPartShopItem mysteryBoxPartShopItem)
    {
        return NUIWindow.Open<PurchaseSuccessPopup>().Init(mysteryBoxPartShopItem); 
    }

    /// <summary>
    /// Routes a mystery box part to another Init. Currency rewards go to the amount overload as
    /// hard, soft and gems, which Utils classifies back into HC, SC and GC. Consumables, suits and
    /// weapons are looked up by RewardId. An unknown reward type, or an id not found with the
    /// expected type, destroys the popup at the end of the frame, and this is still returned.
    /// </summary>
    PurchaseSuccessPopup Init(MysteryBoxPartShopItem mysteryBoxPartShopItem)
    {
        switch (mysteryBoxPartShopItem.RewardType)
        {
            case RewardType.HC: Init(mysteryBoxPartShopItem.RewardAmount, "hard"); break;
            case RewardType.SC: Init(mysteryBoxPartShopItem.RewardAmount, "soft"); break;
            case RewardType.GC: Init(mysteryBoxPartShopItem.RewardAmount, "gems"); break;
            case RewardType.CONSUMABLE:
                ConsumableShopItem consumableShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(mysteryBoxPartShopItem.RewardId) as ConsumableShopItem;
                if (consumableShopItem != null)
                    Init(consumableShopItem);
                else Destroy(gameObject);
                break;
            case RewardType.SUIT:
                SuitShopItem suitShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(mysteryBoxPartShopItem.RewardId) as SuitShopItem;
                if (suitShopItem != null)
                    Init(suitShopItem);
                else Destroy(gameObject);
                break;
            case RewardType.WEAPON:
                WeaponShopItem weaponShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(mysteryBoxPartShopItem.RewardId) as WeaponShopItem;
                if (weaponShopItem != null)
                    Init(weaponShopItem);
                else Destroy(gameObject);
                break;
            default: Destroy(gameObject); break;
        }

        return this;
    }

    /// <summary>
    /// For a pack, the MysteryBoxItem child found here acts as a template: one copy is made beside
    /// it for each part that resolves, the copies are fanned out, and the template is hidden. Any
    /// other item fills the template directly. This overload sets no reward type or particles, so
    /// Update closes the popup as soon as the animation ends.
    /// </summary>
    PurchaseSuccessPopup Init(CommonShopItem commonShopItem)
    {
        MysteryBoxItem mysteryBoxItem = GetComponentInChildren<MysteryBoxItem>();

        if (commonShopItem is PackShopItem)
        {
            LuckyWheelRewardAnimation luckyWheelRewardAnimation = GetComponent<LuckyWheelRewardAnimation>();
            PackShopItem packShopItem = commonShopItem as PackShopItem;

            int countPack = packShopItem.Parts.Count;
            // Half of the fan's spread at 15 degrees per part. For example, 3 parts give 15, so
            // the items turn to 15, 0 and -15 degrees.
            float startAngle = ((countPack - 1) * 15f / 2f);

            foreach (PackPartShopItem part in packShopItem.Parts)
            {
                ShopConfigItem shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(part.RewardId);
                CommonShopItem partCommonShopItem = shopConfigItem as CommonShopItem;
                if (partCommonShopItem != null)
                {
                    MysteryBoxItem newMysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
                    newMysteryBoxItem.transform.SetParent(mysteryBoxItem.transform.parent);
                    Util.Reset(newMysteryBoxItem.transform);
                    // The new item's index is the parent's child count minus two, which assumes
                    // the template is the parent's only other child. For 3 parts the items get
                    // indices 0, 1 and 2, rotations 15, 0 and -15, z values -50, -100 and -150,
                    // and x values -75, 0 and 75. The index counts only created items, so a part
                    // that is skipped leaves no gap.
                    newMysteryBoxItem.transform.localRotation = Quaternion.Euler(0,0, ((startAngle - ((mysteryBoxItem.transform.parent.childCount - 2)) *15f)));
                    newMysteryBoxItem.transform.localPosition = Vector3.forward * 50 * (countPack - (mysteryBoxItem.transform.parent.childCount) - 2);
                    newMysteryBoxItem.transform.localPosition += Vector3.right * (-(startAngle - ((mysteryBoxItem.transform.parent.childCount - 2) ) * 15f)) * 5;
                    newMysteryBoxItem.Init(partCommonShopItem, true, false);
                }
            }
            mysteryBoxItem.gameObject.SetActive(false);
        }
        else
            mysteryBoxItem.Init(commonShopItem, true, false);

        return this;
    }

    /// <summary>
    /// Stores the reward for the particle setup. A consumable is looked up by game id and shown
    /// only if found; any other reward passes its type, id and name to the display. The counting
    /// effect is set up for every type except consumables, but only SC and HC find particles.
    /// </summary>
    PurchaseSuccessPopup Init(IAPShopItem item)
    {
        _rewardType = item.RewardType;
        _rewardAmount = item.RewardAmount;
        MysteryBoxItem mysteryBoxItem = GetComponentInChildren<MysteryBoxItem>();

        if (mysteryBoxItem != null)
        {
            // currencies
            if (item.RewardType == RewardType.CONSUMABLE)
            {
                ConsumableShopItem consumableItem = MainSingleton.ShopData.FindConsumableItemByGameId(item.RewardId);
                if (consumableItem != null)
                    mysteryBoxItem.Init(consumableItem, true, false);
            }
            else
                mysteryBoxItem.Init(item.RewardType, item.id, item.RewardName, true, true, false);
        }


        if(item.RewardType != RewardType.CONSUMABLE)
        {
            InitHomeOverlayAnimation(_rewardType, _rewardAmount);
        }
        return this;
    }

    PurchaseSuccessPopup Init(int amount, string currency)
    {
        _rewardAmount = amount;
        // A currency name the Utils checks don't recognize gives UNDEF; the display item is then
        // left untouched and no particles are found.
        _rewardType = (Utils.IsSoftCurrency(currency) ? RewardType.SC : (Utils.IsHardCurrency(currency) ? RewardType.HC : (Utils.IsGemsCurrency(currency) ? RewardType.GC : RewardType.UNDEF)));
		
        MysteryBoxItem mysteryBoxItem = GetComponentInChildren<MysteryBoxItem>();

        if (mysteryBoxItem)
        {
            if (Utils.IsSoftCurrency(currency))
            {
                // The label text is the formatted amount followed directly by the localized
                // currency word.
                mysteryBoxItem.Init(RewardType.SC, string.Empty, UIUtil.FormatScCurrencyString(amount, false) + Zenmetor.Localization.Strings.GetString("WARCASH"), true, true, false);
            }
            else if (Utils.IsHardCurrency(currency))
            {
                mysteryBoxItem.Init(RewardType.HC, string.Empty, UIUtil.FormatHcCurrencyString(amount, false) + Zenmetor.Localization.Strings.GetString("GOLD"), true, true, false);
            }
            else if (Utils.IsGemsCurrency(currency))
            {
                mysteryBoxItem.Init(RewardType.GC, string.Empty, UIUtil.FormatRpCurrencyString(amount, false) + Zenmetor.Localization.Strings.GetString("GEMS"), true, true, false);
            }
        }
        InitHomeOverlayAnimation(_rewardType, _rewardAmount);

        return this;
    }

    /// <summary>
    /// Only SC and HC choose a particle path and read the player's current balance. For other types
    /// the path stays empty, and the null check below covers a lookup that finds nothing. The
    /// effect starts from the balance minus the reward: a balance of 1500 with a reward of 500
    /// starts it at 1000 with 500 to add.
    /// </summary>
    void InitHomeOverlayAnimation(RewardType rewardType, int amountReward)
    {
        int currentValue = 0;
        string particlesPath = string.Empty;

        switch (rewardType)
        {
            case RewardType.SC:
                particlesPath = "LuckyWheel/Reward/RewardSFX/SoftParticles";
                currentValue = MainSingleton.PlayerData.SoftCurrency;
                break;
            case RewardType.HC:
                particlesPath = "LuckyWheel/Reward/RewardSFX/GoldParticles";
                currentValue = MainSingleton.PlayerData.HardCurrency;
                break;
        }

        ParticleSystem particleSystem = null;
        GetComponent(ref particleSystem, particlesPath);

        if (particleSystem != null)
        {
            _effectParticleSystem = particleSystem.gameObject.GetComponent< CustomEarnMoneyParticleSystem>();
            _effectParticleSystem.InitRewardAmount(currentValue - amountReward, amountReward);
        }
    }

    /// <summary>
    /// Tapping outside does not close this popup; it closes itself from Update. The reward
    /// animation clock starts at zero with a time scale of 1.
    /// </summary>
    void Awake()
    {
        closeOnTapOutsideOfWindow = false;
        _luckyWheelRewardAnimation = GetComponent<LuckyWheelRewardAnimation>();
        _luckyWheelRewardAnimation.AnimationTimeScale = 1;
        _luckyWheelRewardAnimation.AnimationTime = 0;
    }

    /// <summary>
    /// Destroys the first direct child not named LuckyWheel, then stops; any later children with
    /// other names are kept.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name != "LuckyWheel")
            {
                Destroy(transform.GetChild(i).gameObject);
                break;
            }
        }
    }

    void Update()
    {
        if (_delayFrames > 0)
        {
            _delayFrames--;
            return;
        }
        if (_needToPlayStartSound)
        {
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_BEGIN);
            _needToPlayStartSound = false;
        }

        // After the delay, the animation clock is advanced by hand each frame with
        // TimeManager.RealtimeDelta.
        _luckyWheelRewardAnimation.AnimationTime += TimeManager.RealtimeDelta;

        if (_luckyWheelRewardAnimation.AnimationTime >= 0.33f && _needToPlayEndSound)
        {
            if(_effectParticleSystem)
                _effectParticleSystem.Play();

            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_END);
            _needToPlayEndSound = false;
        }

        // The end comes at AnimationDuration, or two seconds later when a particle effect was set
        // up. The IsOpened check keeps Close and onClose from running when no PurchaseSuccessPopup
        // is open.
        if (_luckyWheelRewardAnimation.AnimationTime >= _luckyWheelRewardAnimation.AnimationDuration + (_effectParticleSystem ? 2 : 0) && NUIWindow.IsOpened<PurchaseSuccessPopup>())
        {
            Close();

            if (onClose != null)
                onClose();
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();

    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

    }

}
