/*
 * Builds, orders, swaps and tears down the widgets of the lucky-wheel (mystery box) section of the
 * shop screen, and sets which of its buttons are shown. FillItems clears any old widgets and moves
 * the featured part, or else the first weapon part, to the front of the box's part list. It then
 * sorts a copy by value, skips weapons and suits already purchased, and creates one widget per
 * remaining part. It also shares a soft-currency render texture and sets the "Win" label.
 * ResetMysteryBoxWidgets switches between free-spin and paid-spin buttons and sets the state to
 * Idle. OnDeactivateLuckyWheel grants the prize only when the wheel has Stopped, then destroys the
 * widgets; all of these share _lwMysteryBoxItems, _lwNumMysteryBoxItems and _lwState.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.Localization;



public sealed partial class ShopScreen : BaseHomeScreen
{
    /// <summary>
    /// Swaps both the list slots and the local positions, so list order keeps matching on-screen
    /// order; an index outside the list throws from the list indexer.
    /// </summary>
    void QuickSwapItems(int itemIndex1, int itemIndex2)
    {
        if(itemIndex1 == itemIndex2)
            return;

        var item1 = _lwMysteryBoxItems[itemIndex1];
        var item2 = _lwMysteryBoxItems[itemIndex2];

        // Both positions are read before either is written, since each item takes the other's old
        // position.
        var itemPos1 = item1.transform.localPosition;
        var itemPos2 = item2.transform.localPosition;

        _lwMysteryBoxItems[itemIndex1] = item2;
        _lwMysteryBoxItems[itemIndex2] = item1;

        item1.transform.localPosition = itemPos2;
        item2.transform.localPosition = itemPos1;
    }

    void CleanupMysteryBoxItems()
    {
        foreach(var item in _lwMysteryBoxItems)
        {
            // Unparenting removes the child from its parent at once and deactivating hides it,
            // because Unity's Destroy only takes effect later in the frame.
            item.transform.parent = null;
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }

        _lwMysteryBoxItems.Clear();
        // The count is reset with the list so both describe zero widgets.
        _lwNumMysteryBoxItems = 0;
    }

    void ResetMysteryBoxWidgets()
    {
        _lwDragInput.enabled = true;

        // Spin counts are stored per box under the box id plus a "_free" or "_reward" suffix.
        var i1 = MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId + "_free");
        var i2 = MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId+"_reward");
        // Example: free=0, reward=2 hides Earn, puts Claim at the Stop button's x and y, and
        // labels it "CLAIM x2"; free=1, reward=0 shows both, with Claim mirrored to the opposite x
        // of Earn.
        if(i1 + i2 > 0)
        {
            _lwEarnFreeSpinsButton.gameObject.SetActive(i1 > 0);
            // Re-applies the button's current style right after it is activated.
            _lwEarnFreeSpinsButton.SetStyle(_lwEarnFreeSpinsButton.GetCurrentStyle());
            _lwClaimFreeSpinsButton.gameObject.SetActive(true);
            _lwClaimFreeSpinsButton.SetStyle(_lwClaimFreeSpinsButton.GetCurrentStyle());
            _lwSpinOnceButton.gameObject.SetActive(false);
            _lwSpinTenTimesButton.gameObject.SetActive(false);

            if(i1 == 0) { 
                _lwClaimFreeSpinsButton.transform.localPosition = new Vector3(
                        _lwStopButton.transform.localPosition.x,
                        _lwStopButton.transform.localPosition.y,
                        _lwEarnFreeSpinsButton.transform.localPosition.z);
            }
            else {
                _lwClaimFreeSpinsButton.transform.localPosition = new Vector3(
                        -_lwEarnFreeSpinsButton.transform.localPosition.x,
                        _lwEarnFreeSpinsButton.transform.localPosition.y,
                        _lwEarnFreeSpinsButton.transform.localPosition.z);
            }
            _lwClaimFreeSpinsButton.label1.text = Strings.GetString("CLAIM") + " x" + (i1+i2).ToString();
        }
        else
        {
            _lwEarnFreeSpinsButton.gameObject.SetActive(false);
            _lwClaimFreeSpinsButton.gameObject.SetActive(false);
            _lwSpinOnceButton.gameObject.SetActive(true);
            _lwSpinOnceButton.SetStyle(_lwSpinOnceButton.GetCurrentStyle());
            _lwSpinTenTimesButton.gameObject.SetActive(true);
            _lwSpinTenTimesButton.SetStyle(_lwSpinTenTimesButton.GetCurrentStyle());
        }

        _lwStopButton.gameObject.SetActive(false);
        
        _lwState = State.Idle;
    }

    void LabelLuckyWheel(List<MysteryBoxPartShopItem> items)
    {
        // The label prefers a featured part and falls back to the first weapon part; with neither,
        // the label group is hidden.
        var feautered = from b in items where b.IsFeatured() select b;
        MysteryBoxPartShopItem present = feautered.FirstOrDefault();
        present = present != null ? present : (from b in items where b.RewardType == RewardType.WEAPON select b).FirstOrDefault();

        if(present != null)
        {
            _lwLabels.transform.gameObject.SetActive(true);

            _lwLabel.text = Strings.GetString("Win") + " " + present.RewardName;
        }
        else
        {
            _lwLabels.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Comparison for List.Sort that puts a featured part first, then orders by descending value.
    /// Currency is worth its amount, and a consumable, weapon or suit is worth 100000 times its
    /// default price, or else its second price; anything else is worth 0. Example: SC of 500
    /// against a weapon priced 3 gives 500 against 300000, so the weapon sorts first.
    /// </summary>
    public static int SortByValue(MysteryBoxPartShopItem a, MysteryBoxPartShopItem b)
    {
        Func<MysteryBoxPartShopItem, int> computeValuation = (item) =>
            {
                switch (item.RewardType)
                {
                    case RewardType.SC:
                    case RewardType.GC:
                    case RewardType.HC:
                        return item.RewardAmount;
                    case RewardType.CONSUMABLE:
                    case RewardType.WEAPON:
                    case RewardType.SUIT:
                        if(item.CommonShopItem != null)
                        {
                            if(item.CommonShopItem.IsDefaultPriceAvailable())
                            {
                                return 100000 * item.CommonShopItem.price;
                            }
                            else if(item.CommonShopItem.IsSecondPriceAvailable())
                            {
                                return 100000 * item.CommonShopItem.price2;
                            }
                        }
                        break;
                }
                return 0;
            };

        if(a.IsFeatured())
        {
            return -1;
        }
        else if(b.IsFeatured())
        {
            return 1;
        }

        int valA = computeValuation(a);
        int valB = computeValuation(b);

        // Returns 1 when a is worth less, which places higher values earlier.
        return valA < valB ? 1 : valA > valB ? -1 : 0;
    }

    void FillItems()
    {
        CleanupMysteryBoxItems();

        // Parts is the box's own list, so the RemoveAt/Insert below reorder it in place.
        var shop = _mysteryBox.Parts;
        // Starts at the total part count and is decremented for each purchased weapon or suit
        // skipped, ending equal to the number of widgets created.
        _lwNumMysteryBoxItems = (from p in shop select p).Count();

        int featured_index = shop.FindIndex(delegate(MysteryBoxPartShopItem item)
                { return item.IsFeatured(); });
        // If no part is featured, the first weapon part is used; -1 means neither exists and the
        // order is left alone.
        featured_index = featured_index >= 0 ? featured_index : shop.FindIndex(delegate(MysteryBoxPartShopItem item)
                { return item.RewardType == RewardType.WEAPON; });
        if(featured_index != -1)
        {
            var featuredItem = shop[featured_index];
            shop.RemoveAt(featured_index);

            shop.Insert(0, featuredItem);
        }

        var shopSortedItems = new List<MysteryBoxPartShopItem>();
        // Sorting a copy keeps the value sort from reordering the box's Parts list.
        var copyShop = new List<MysteryBoxPartShopItem>();
        foreach(var item in shop)
            copyShop.Add(item);
        copyShop.Sort(SortByValue);

        foreach(var item in copyShop)
        {
            if(item.RewardType == RewardType.WEAPON)
            {
                // A failed lookup or a failed cast gives null, and such a weapon is kept on the
                // wheel.
                var weapon = MainSingleton.ShopData.ShopConfig.FindItemById(item.RewardId) as WeaponShopItem;
                if(weapon != null && weapon.IsPurchased())
                {
                    _lwNumMysteryBoxItems--;
                    continue;
                }
            }
            else if(item.RewardType == RewardType.SUIT)
            {
                var suit = MainSingleton.ShopData.ShopConfig.FindItemById(item.RewardId) as SuitShopItem;
                if(suit != null && suit.IsPurchased())
                {
                    _lwNumMysteryBoxItems--;
                    continue;
                }
            }

            shopSortedItems.Add(item);
            AddMysteryBoxItem(item, true);
        }

         // Finds the first soft-currency widget that has a render texture; if there is none,
         // Unity's bool check on shopImage is false and no texture is copied.
         var shopImage = _lwMysteryBoxItems.Find(x => x.itemData.RewardType == RewardType.SC && x.shopItemImage.hasRenderTexture);
         foreach(var item in _lwMysteryBoxItems)
         {
            if(item.itemData.RewardType == RewardType.SC && !item.shopItemImage.hasRenderTexture && shopImage)
            {
                item.shopItemImage.itemImage.mainTexture = shopImage.shopItemImage.itemTexture;
                if(item.shopItemImage.itemShadowImage)
                {
                    item.shopItemImage.itemShadowImage.mainTexture = shopImage.shopItemImage.itemTexture;
                }
            }
         }

         // Uses the filtered list, so purchased weapons or suits are never shown in the "Win"
         // label.
         LabelLuckyWheel(shopSortedItems);
    }

    private void SetRegionFlag(Texture flag)
    {
    }

    void OnDestroy()
    {
        // The loader is passed by ref so the helper can act on this screen's stored loader
        // reference.
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }

    void OnActivateLuckyWheel()
    {
        // Input is unblocked before the buttons are reset for a new spin.
        BlockAllInput(false); 
        ResetMysteryBoxWidgets();
    }

    void OnDeactivateLuckyWheel()
    {
        // Only a wheel that has come to rest grants and records a prize; leaving it in any other
        // state just destroys the widgets.
        if(_lwState == State.Stopped)
        {
            var winningMysteryBoxItem = GetWinningMysteryBoxItem();
            winningMysteryBoxItem.ReciveReward();
            
            //Cache info
            MainSingleton.PlayerData.LastRewardedMysteryBoxId = _lwBoxId;
            MainSingleton.PlayerData.LastRewardedMysteryBoxItemId = GetWinningMysteryBoxItem().itemData.id;
            
            MainSingleton.PlayerData.SetDroppedMysteryBoxItem(_lwBoxId, string.Empty);
            // Takes one spin from the count stored under the bare box id, not under the "_free" or
            // "_reward" keys read in ResetMysteryBoxWidgets.
            MainSingleton.PlayerData.AddMysteryBoxSpinCount(_lwBoxId, -1);
        }

        // This clears the list but leaves _lwNumMysteryBoxItems unchanged, unlike
        // CleanupMysteryBoxItems.
        foreach(var item in _lwMysteryBoxItems)
        {
            Destroy(item.gameObject);
        }

        _lwMysteryBoxItems.Clear();
    }

    private void CurrencyParticleSystemPlay(MysteryBoxItem winningMysteryBoxItem)
    {
        // Each currency effect starts from the player's current balance plus the reward amount;
        // other reward types, or an unassigned particle system, play nothing.
        switch (winningMysteryBoxItem.itemData.rewardType)
        {
            case RewardType.SC:
                if (_softParticles)
                {
                    _softParticles.InitRewardAmount(MainSingleton.PlayerData.SoftCurrency, winningMysteryBoxItem.itemData.RewardAmount);
                    _softParticles.Play();
                }
                break;
            case RewardType.HC:
                if (_goldParticles)
                {
                    _goldParticles.InitRewardAmount(MainSingleton.PlayerData.HardCurrency, winningMysteryBoxItem.itemData.RewardAmount);
                    _goldParticles.Play();
                }
                break;
            case RewardType.GC:
                if (_gemsParticles)
                {
                    _gemsParticles.InitRewardAmount(MainSingleton.PlayerData.GemsCurrency, winningMysteryBoxItem.itemData.RewardAmount);
                    _gemsParticles.Play();
                }
                break;
        }
    }
}
