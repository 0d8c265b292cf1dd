/*
 * The view for one VIP event tier row. It shows the goal, up to three reward images and a tick
 * when acquired, plus a details button for the first weapon or suit reward and an exclusive plate.
 * Awake finds the children and loads the image prefab, and Init builds one image per reward slot.
 * Disabling the object raises Closed so the tier presenter can unsubscribe, and clicking details
 * opens VIPEventItemDetailPopup with this row's grand prize and exclusive state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VIPEventRewardView :
    MonoBehaviour,
    IVIPEventTierUIView
{
    public Color grandColor;
    public Color defaultColor;

    UILabel _goalLabel;
    Transform[] _rewardRoots = new Transform[3];
    GameObject _goalCheck;
    GameObject _shopItemImagePrefab;
    GameObject _exclusivePlate;
    UILabel _exclusivePlateWeaponLabel;
    UIBaseButton _detailsButton;
    VIPEventTierRewardConf _detailsReward;
    UISprite _background;
    Transform _grandPrizePlate;
    bool _isGrandPrize;
    /// <summary>
    /// Amount label colour per currency. Only SC, HC and GC are keyed, and only those reward types
    /// index it.
    /// </summary>
    static Dictionary<RewardType, Color> _currencyColors;

    static VIPEventRewardView()
    {
        _currencyColors = new Dictionary<RewardType, Color>();
        _currencyColors.Add(RewardType.SC, Const.CURRENCY_1_COLOR);
        _currencyColors.Add(RewardType.HC, Const.CURRENCY_2_COLOR);
        _currencyColors.Add(RewardType.GC, Const.CURRENCY_3_COLOR);
    }

    /// <summary>
    /// Starts with an empty handler so Closed can be raised without subscribers.
    /// </summary>
    public event Action<IVIPEventTierUIView> Closed = _ => { };

    public bool acquired
    {
        set
        {
            _goalCheck.SetActive(value);
        }
    }

    public bool grandPrize
    {
        private get
        {
            return _isGrandPrize;
        }
        set
        {
            // Setting the value it already holds does nothing. Because the field starts false, an
            // initial false leaves the plate and background as set in the scene.
            if (_isGrandPrize == value)
            {
                return;
            }
            _isGrandPrize = value;
            _grandPrizePlate.gameObject.SetActive(_isGrandPrize);
            _background.color = _isGrandPrize ? grandColor : defaultColor;
        }
    }

    public void Init(int goal, IEnumerable<VIPEventTierRewardConf> rewards)
    {
        // The "N0" format adds group separators, so 12500 shows as 12,500 under an English
        // culture.
        _goalLabel.text = goal.ToString("N0");
        bool hasExclusive = false;
        var rewardsArray = rewards.ToArray();
        // Only as many rewards as there are slots (three) get an image; any beyond that are
        // skipped.
        for (int i = 0; i < Mathf.Min(rewardsArray.Length, _rewardRoots.Length); i++)
        {
            GameObject gameObject = (GameObject)Instantiate(_shopItemImagePrefab);
            gameObject.transform.SetParent(_rewardRoots[i], false);
            var shopItemImage = gameObject.GetComponent<ShopItemImage>();
            var reward = rewardsArray[i];
            InitShopItemImage(_rewardRoots[i], shopItemImage, reward);
            var panels = gameObject.GetComponentsInChildren<UIPanel>(true);
            foreach (var panel in panels)
            {
                Destroy(panel);
            }
            // The loop stops at the first exclusive reward, so later rewards in the list get no
            // image.
            if (reward.exclusive)
            {
                hasExclusive = true;
                break;
            }
        }
        // The details target is searched across all rewards, not just the displayed ones, and the
        // button shows only when one exists.
        _detailsReward = rewards.FirstOrDefault(item => item.RewardType == RewardType.WEAPON || item.RewardType == RewardType.SUIT);
        _detailsButton.gameObject.SetActive(_detailsReward != null);
        // The exclusive plate needs both an exclusive reward among those shown and a weapon or
        // suit to name on it.
        if (hasExclusive && _detailsReward != null)
        {
            _exclusivePlate.SetActive(true);
            _exclusivePlateWeaponLabel.text = _detailsReward.RewardName;
        }
    }

    protected virtual void Awake()
    {
        _goalLabel = Util.FindComponentInChilds<UILabel>(transform, "GoalLabel");
        _goalCheck = transform.Find("CheckIcon").gameObject;
        _rewardRoots[0] = transform.Find("RewardsRoot/FirstReward");
        _rewardRoots[1] = transform.Find("RewardsRoot/SecondReward");
        _rewardRoots[2] = transform.Find("RewardsRoot/ThirdReward");
        _shopItemImagePrefab = ResourcesManager.Load<GameObject>("Resources/VIPEventShopItemImage");
        _exclusivePlate = transform.Find("RewardsRoot/SecondReward/Exclusive").gameObject;
        _exclusivePlateWeaponLabel = Util.FindComponentInChilds<UILabel>(transform, "RewardsRoot/SecondReward/Exclusive/WeaponName");
        _exclusivePlate.SetActive(false);
        _detailsButton = Util.FindComponentInChilds<UIBaseButton>(transform, "RewardsRoot/ThirdReward/DetailsButton");
        _detailsButton.onClick += HandleDetailsButtonOnClick;
        _detailsButton.gameObject.SetActive(false);
        _background = Util.FindComponentInChilds<UISprite>(transform, "Background");
        _grandPrizePlate = transform.Find("GrandPrize");
    }

    /// <summary>
    /// Raised whenever the row is disabled, which lets VIPEventTierUIPresenter release its tier.
    /// </summary>
    protected virtual void OnDisable()
    {
        Closed(this);
    }

    private void InitShopItemImage(Transform root, ShopItemImage shopItemImage, IReward reward)
    {
        // The inner Image transform is looked up before the switch because the weapon and suit
        // cases rescale and reposition it.
        Transform shopItemImageTransform = shopItemImage.transform.Find("Image");
        switch (reward.RewardType)
        {
            case RewardType.SC:
            case RewardType.HC:
            case RewardType.GC:
                // Currency rewards move the image under the slot's Center child and show an amount
                // such as "x500" in the currency's colour.
                Transform center = root.Find("Center");
                center.gameObject.SetActive(true);
                shopItemImage.Init(reward.RewardType);
                shopItemImage.transform.SetParent(center, false);
                UILabel currencyAmountLabel = Util.FindComponentInChilds<UILabel>(center, "Amount");
                currencyAmountLabel.text = string.Format("x{0}", reward.RewardAmount);
                currencyAmountLabel.color = _currencyColors[reward.RewardType];
                break;
            case RewardType.CONSUMABLE:
                var configItem = MainSingleton.ShopData.ShopConfig.FindItemById(reward.RewardId);
                if (configItem != null)
                {
                    var consumable = configItem as ConsumableShopItem;
                    if (consumable != null)
                    {
                        shopItemImage.Init(consumable);
                        // A single consumable keeps its image under the slot root with no label.
                        // Only counts above one move it to Center with an amount.
                        if (consumable.count > 1)
                        {
                            Transform consumableCenter = root.Find("Center");
                            consumableCenter.gameObject.SetActive(true);
                            shopItemImage.transform.SetParent(consumableCenter, false);
                            UILabel consumableLabel = Util.FindComponentInChilds<UILabel>(consumableCenter, "Amount");
                            consumableLabel.text = string.Format("x{0}", consumable.count);
                        }
                    }
                }
                break;
            case RewardType.WEAPON:
                var weaponConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(reward.RewardId);
                if (weaponConfigItem != null)
                {
                    var weapon = weaponConfigItem as WeaponShopItem;
                    if (weapon != null)
                    {
                        shopItemImage.Init(weapon, false, false, false);
                        // Weapon art is scaled to 198 by 279 and, for every type but TANK, tilted
                        // by -60 degrees around z.
                        shopItemImageTransform.localScale = new Vector3(198.0f, 279.0f, 1.0f);
                        if (weapon.GetWeaponData().Type != WeaponType.TANK)
                        {
                            shopItemImageTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, -60.0f);
                        }
                    }
                }
                break;
            case RewardType.SUIT:
                var suitConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(reward.RewardId);
                if (suitConfigItem != null)
                {
                    var suit = suitConfigItem as SuitShopItem;
                    if (suit != null)
                    {
                        shopItemImage.InitWithPlayerRoot(suit, false);
                        // Suit art is nudged down one unit and scaled to 88 by 124.
                        shopItemImageTransform.localPosition = Vector3.down;
                        shopItemImageTransform.localScale = new Vector3(88.0f, 124.0f, 1.0f);
                    }
                }
                break;
        }
    }

    private void HandleDetailsButtonOnClick()
    {
        if (_detailsReward != null)
        {
            VIPEventItemDetailPopup popup = null;
            // The popup opens only when the shop item is a weapon or suit. Otherwise nothing opens
            // and no decoration is applied.
            if (_detailsReward.CommonShopItem is WeaponShopItem)
            {
                popup = VIPEventItemDetailPopup.Open();
                popup.Init(_detailsReward.CommonShopItem as WeaponShopItem);
            }
            else if (_detailsReward.CommonShopItem is SuitShopItem)
            {
                popup = VIPEventItemDetailPopup.Open();
                popup.Init(_detailsReward.CommonShopItem as SuitShopItem);
            }
            if (popup != null)
            {
                popup.grandPrize = grandPrize;
                popup.exclusive = _detailsReward.exclusive;
            }
        }
    }
}
