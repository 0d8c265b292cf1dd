using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mystery box as the player reaches it: ITEMS → MYSTERY BOXES shows the box's plate, whose lucky wheel spins for
// the box's price and pays the part it stops on; the part is drawn by the parts' weights.
public class MysteryBoxTests
{
    public MysteryBoxTests()
    {
        UIGame.NewPlayer();
    }

    static ShopScreen OpenMysteryBoxes()
    {
        HomeScreen home = MainSingleton.NUI.OpenHomeScreen();
        UIGame.Frames(3);
        UIGame.Tap(home, "Bottom/AnimationBottom/Buttons/Center/ConsumablesButton");
        UIGame.Until(() => MainSingleton.NUI.screen is ShopScreen, 60);
        ShopScreen shop = MainSingleton.NUI.screen as ShopScreen;
        foreach (WeaponTypePlate plate in shop.GetComponentsInChildren<WeaponTypePlate>())
            if (plate.GetItemId() == "mysteryboxes")
                UIGame.Tap(plate.gameObject);
        UIGame.Frames(30);
        return MainSingleton.NUI.screen as ShopScreen;
    }

    [Fact]
    public void ABoxBoughtOnTheWheelPaysThePartItStopsOn()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(20, PlayerData.HCSource.Cheats);
        int gold = player.HardCurrency, cash = player.SoftCurrency;
        ShopScreen shop = OpenMysteryBoxes();
        UIGame.Tap(shop, "Items/AnimationBottom/List/Grid/MysteryBoxShopItemPlate");
        UIGame.Frames(10);
        Assert.Equal("BRONZE BOX", UIGame.Label(shop, "LuckyWheel/Top/PopupTitle/Label").text);

        UIGame.Tap(shop, "LuckyWheel/Bottom/Left/SpinOnceButton");
        UIGame.Frames(30);
        Assert.Equal(gold - 20, player.HardCurrency);
        UIGame.Tap(shop, "LuckyWheel/Bottom/StopButton");
        UIGame.Until(() => UIGame.Label(shop, "LuckyWheel/Bottom/StopButton/Label1").text == "CLAIM REWARD", 1200);
        MysteryBoxPartShopItem part = shop.GetWinningMysteryBoxItem().itemData;
        UIGame.Tap(shop, "LuckyWheel/Bottom/StopButton");
        UIGame.Until(() => shop.transform.Find("LuckyWheel/Bottom/Left/SpinOnceButton").gameObject.activeSelf, 600);

        Assert.Equal("box_bronze", part.boxId);
        if (part.RewardType == RewardType.SC) Assert.Equal(cash + part.RewardAmount, player.SoftCurrency);
        else if (part.RewardType == RewardType.HC) Assert.Equal(gold - 20 + part.RewardAmount, player.HardCurrency);
        else Assert.True(player.HardCurrency == gold - 20 && player.SoftCurrency == cash);
        Assert.Equal(0, player.GetMysteryBoxSpinCount("box_bronze"));
    }

    [Fact]
    public void TheWheelsPartIsDrawnByThePartsWeights()
    {
        List<MysteryBoxPartShopItem> parts = ((MysteryBoxShopItem)MainSingleton.ShopData.ShopConfig.FindItemById("box_bronze")).Parts;
        Dictionary<string, int> drawn = new Dictionary<string, int>();
        Random.seed = 18;
        const int draws = 4000;
        for (int i = 0; i < draws; i++)
        {
            string id = RewardHelper.GetRandomReward(parts).id;
            drawn[id] = (drawn.ContainsKey(id) ? drawn[id] : 0) + 1;
        }

        float total = 0f;
        foreach (MysteryBoxPartShopItem part in parts) total += part.RewardWeight;
        Assert.Equal(4, parts.Count);
        foreach (MysteryBoxPartShopItem part in parts)
            Assert.InRange(drawn[part.id] / (float)draws, part.RewardWeight / total - 0.03f, part.RewardWeight / total + 0.03f);
    }

    // SPIN X10 draws ten parts for ten times the price; CLAIM pays them all.
    [Fact]
    public void TenSpinsPayTenPartsForTenTimesThePrice()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(200, PlayerData.HCSource.Cheats);
        int gold = player.HardCurrency, cash = player.SoftCurrency;
        ShopScreen shop = OpenMysteryBoxes();
        UIGame.Tap(shop, "Items/AnimationBottom/List/Grid/MysteryBoxShopItemPlate");
        UIGame.Frames(10);

        UIGame.Tap(shop, "LuckyWheel/Bottom/Right/SpinFiveTimesButton");
        UIMainButton claim = null;
        UIGame.Until(() => (claim = System.Array.Find(shop.GetComponentsInChildren<UIMainButton>(), b => b.label1.text == "CLAIM")) != null, 600);
        Assert.NotNull(claim);
        MysteryBoxItem[] drawn = shop.transform.Find("LuckyWheel/Items/List/Tree").GetComponentsInChildren<MysteryBoxItem>();
        UIGame.Tap(claim.gameObject);
        UIGame.Until(() => System.Array.TrueForAll(drawn, item => item == null || item.IsRewardReceived()), 1200);

        Assert.Equal(10, drawn.Length);
        int paidGold = 0, paidCash = 0;
        foreach (MysteryBoxItem item in drawn)
        {
            if (item.itemData.RewardType == RewardType.HC) paidGold += item.itemData.RewardAmount;
            if (item.itemData.RewardType == RewardType.SC) paidCash += item.itemData.RewardAmount;
        }
        Assert.Equal(gold - 200 + paidGold, player.HardCurrency);
        Assert.Equal(cash + paidCash + 2000, player.SoftCurrency); // + the VIP event's first tier, 50 gold spent
    }
}
