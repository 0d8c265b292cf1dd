/*
 * A popup listing up to three rewards for a reached goal. Awake spaces the three reward slots a
 * quarter of popupWidth apart and wires the close button to close the window and raise Closed.
 * Init then writes the goal, instantiates a template per reward and recentres the slots.
 * InitShopItemImage sets each image and its amount or name label by reward type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VIPEventRewardsPopup :
    NUIPopup
{
    const int maxRewardsNum = 3;

    /// <summary>
    /// Starts with an empty handler so it can be raised with no subscribers.
    /// </summary>
    public event Action<VIPEventRewardsPopup> Closed = _ => { };

    public int popupWidth;

    UILabel _hardCurrencyAmountLabel;
    Transform[] _rewardRoots = new Transform[maxRewardsNum];
    Dictionary<RewardType, Color> _currencyColors = new Dictionary<RewardType, Color>();
    int _rewardsShift;

    public static VIPEventRewardsPopup Open()
    {
        return NUIWindow.Open<VIPEventRewardsPopup>();
    }

    void Awake()
    {
        _hardCurrencyAmountLabel = Util.FindComponentInChilds<UILabel>(transform, "All/Title/Text/AmountLabel");
        _rewardRoots[0] = transform.Find("All/Rewards/First");
        _rewardRoots[1] = transform.Find("All/Rewards/Second");
        _rewardRoots[2] = transform.Find("All/Rewards/Third");
        // popupWidth must be set before Awake runs, since the spacing is computed here once. With
        // popupWidth 400 the shift is 100 and the slots start at x = 50, 150 and 250.
        _rewardsShift = Mathf.RoundToInt(popupWidth / 4f);
        for (int i = 0; i < _rewardRoots.Length; i++)
        {
            _rewardRoots[i].localPosition = (i + 0.5f) * _rewardsShift * Vector3.right;
        }
        var closeButton = Util.FindComponentInChilds<UIBaseButton>(transform, "All/CloseButton");
        closeButton.onClick = () =>
        {
            Close();
            // The window is closed before listeners hear Closed.
            Closed(this);
        };
        _currencyColors.Add(RewardType.SC, Const.CURRENCY_1_COLOR);
        _currencyColors.Add(RewardType.HC, Const.CURRENCY_2_COLOR);
        _currencyColors.Add(RewardType.GC, Const.CURRENCY_3_COLOR);
    }

    public void Init(int goal, IEnumerable<IReward> rewards)
    {
        _hardCurrencyAmountLabel.text = goal.ToString();
        var rewardsArray = rewards.ToArray();
        // Each reward uses the slot with its own index, so the reward count must not exceed the
        // three slots.
        for (int i = 0; i < rewardsArray.Length; i++)
        {
            var shopItemImage = ResourcesManager.LoadAndInstantiateAsset<GameObject>("Resources/VIPEventRewardsItemTemplate");
            shopItemImage.transform.SetParent(_rewardRoots[i], false);
            InitShopItemImage(shopItemImage, rewardsArray[i]);
            // Each reward shifts all three slots left by half a step so the filled ones end up
            // centred. With shift 100, one reward leaves the first slot at 0, two leave the slots
            // at -50 and 50, and three leave them at -100, 0 and 100.
            for (int j = 0; j < maxRewardsNum; j++)
            {
                _rewardRoots[j].localPosition += 0.5f * _rewardsShift * Vector3.left;
            }
        }
    } 

    private void InitShopItemImage(GameObject rewardGameObject, IReward reward)
    {
        ShopItemImage shopItemImage = Util.FindComponentInChilds<ShopItemImage>(rewardGameObject.transform, "VIPEventShopItemImage");
        UILabel rewardAmountLabel = Util.FindComponentInChilds<UILabel>(rewardGameObject.transform, "AmountLabel");
        Transform shopItemImageTransform = shopItemImage.transform.Find("Image");
        switch (reward.RewardType)
        {
            case RewardType.SC:
            case RewardType.HC:
            case RewardType.GC:
                shopItemImage.Init(reward.RewardType);
                rewardAmountLabel.gameObject.SetActive(true);
                rewardAmountLabel.text = string.Format("x{0}", reward.RewardAmount);
                rewardAmountLabel.color = _currencyColors[reward.RewardType];
                break;
            case RewardType.CONSUMABLE:
                var configItem = MainSingleton.ShopData.ShopConfig.FindItemById(reward.RewardId);
                if (configItem != null)
                {
                    var consumable = configItem as ConsumableShopItem;
                    if (consumable != null)
                    {
                        shopItemImage.Init(consumable);
                        // Unlike the tier row, any positive consumable count gets a label here,
                        // including a count of one.
                        if (consumable.count > 0)
                        {
                            rewardAmountLabel.gameObject.SetActive(true);
                            rewardAmountLabel.text = string.Format("x{0}", consumable.count);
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
                        // Weapon art is centred on its pivot and moved to the slot's origin,
                        // keeping z, then tilted by -60 degrees unless it is a TANK. The label
                        // shows the reward name instead of an amount.
                        shopItemImageTransform.GetComponent<UITexture>().pivot = UIWidget.Pivot.Center;
                        shopItemImageTransform.localPosition = new Vector3(0.0f, 0.0f, shopItemImageTransform.localPosition.z);
                        if (weapon.GetWeaponData().Type != WeaponType.TANK)
                        {
                            shopItemImageTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, -60.0f);
                        }
                        rewardAmountLabel.gameObject.SetActive(true);
                        rewardAmountLabel.text = reward.RewardName;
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
                        shopItemImageTransform.localScale = new Vector3(264.0f, 372.0f, 1.0f);   
                    }
                    // For suits the name label is shown whenever the config item exists, even if
                    // it is not a SuitShopItem.
                    rewardAmountLabel.gameObject.SetActive(true);
                    rewardAmountLabel.text = reward.RewardName;
                }
                break;
        }
    }
}
