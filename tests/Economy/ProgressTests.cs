using System.Collections.Generic;
using Xunit;

// What changes with time and spending: weapon upgrades on their server timers, energy, VIP event tiers, timed offers.
public class ProgressTests
{
    public ProgressTests()
    {
        EconomyGame.NewPlayer();
    }

    [Fact]
    public void AnUpgradeNodeFinishesOnItsServerTimer()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddSoftCurrency(1000, PlayerData.SCSource.WinMission);
        int softBefore = player.SoftCurrency;
        WeaponShopItem rifle = EconomyGame.Item<WeaponShopItem>("m1_garand");
        UpgradeTreeData.NodeData node = MainSingleton.UpgradeManager.upgradeTrees[rifle.GetUpgradeTreeId()].GetNode("precision_1");
        float powerBefore = rifle.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power);

        // As the upgrade tree's node plate: pay the first price, then run the node.
        player.ReduceSoftCurrency(node.price1);
        UpgradeManager.Upgrade upgrade = node.RunUpgrade(rifle.GetUpgradeTreeEntity());

        Assert.Equal(softBefore - 500, player.SoftCurrency);
        Assert.True(upgrade.IsUpgrading());
        EconomyGame.At(EconomyGame.Start.AddSeconds(590));
        EconomyGame.Frames(40);
        Assert.False(node.IsCompleted(rifle.GetUpgradeTreeEntity()));

        EconomyGame.At(EconomyGame.Start.AddSeconds(601));
        EconomyGame.Frames(40);

        Assert.True(node.IsCompleted(rifle.GetUpgradeTreeEntity()));
        Assert.Equal(powerBefore + 5, rifle.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power));
    }

    [Fact]
    public void AFinishedUpgradeIsToldOnceWithItsWeaponAndNode()
    {
        WeaponShopItem rifle = EconomyGame.Item<WeaponShopItem>("m1_garand");
        UpgradeTreeData.NodeData node = MainSingleton.UpgradeManager.upgradeTrees[rifle.GetUpgradeTreeId()].GetNode("precision_1");
        node.RunUpgrade(rifle.GetUpgradeTreeEntity());

        EconomyGame.At(EconomyGame.Start.AddSeconds(601));
        EconomyGame.Frames(70);

        Assert.True(UpgradeCompletePopup.IsOpened());
        UpgradeCompletePopup popup = UnityEngine.Object.FindObjectOfType<UpgradeCompletePopup>();
        Assert.Equal(rifle.name, popup.transform.Find("WeaponLabel").GetComponent<UILabel>().text);
        Assert.Contains("PRECISION I", popup.transform.Find("UpgradeLabel").GetComponent<UILabel>().text);
        UICamera.Tap(popup.transform.Find("CloseButton").gameObject);
        EconomyGame.Frames(70);
        Assert.False(UpgradeCompletePopup.IsOpened());
    }

    [Fact]
    public void EnergyIsSpentOnAMissionAndComesBackOnTheServerTimerUpToTheCap()
    {
        EnergyManager energy = MainSingleton.EnergyManager;
        PlayerData player = MainSingleton.PlayerData;
        int max = PlayerHelper.EnergyMax;
        Assert.Equal(max, player.EnergySum);
        MissionData mission = new MissionData();
        mission.energyCost = 3;

        Assert.True(energy.IsEnoughEnergy(3));
        energy.SpendEnergy(mission);
        Assert.Equal(max - 3, player.EnergySum);

        EconomyGame.At(EconomyGame.Start.AddSeconds(PlayerHelper.EnergyRegenPeriod + 1));
        EconomyGame.Frames(1);
        Assert.Equal(max - 3 + PlayerHelper.Config.EnergyRegenDelta, player.EnergySum);

        EconomyGame.At(EconomyGame.Start.AddDays(1));
        EconomyGame.Frames(1);
        Assert.Equal(max, player.EnergySum);
        Assert.False(energy.IsEnoughEnergy(max + 1));
    }

    [Fact]
    public void ReachingAVIPTierGivesItsReward()
    {
        PlayerData player = MainSingleton.PlayerData;
        player.AddHardCurrency(100, PlayerData.HCSource.WinMission);
        VIPEventsService vip = MainSingleton.VIPEventsService;
        vip.CheckEvent();
        Assert.Equal("vip_first", vip.currentEventID);
        int softBefore = player.SoftCurrency;

        player.ReduceHardCurrency(40);
        Assert.Equal(softBefore, player.SoftCurrency);
        player.ReduceHardCurrency(20);

        Assert.Equal(softBefore + 2000, player.SoftCurrency);
    }

    [Fact]
    public void ATimedOfferDiscountsItsPackUntilItsTimeRunsOut()
    {
        PackShopItem pack = EconomyGame.Item<PackShopItem>("pack_lto_a");
        Assert.Equal(200, pack.price);

        List<PackShopItem> offered = MainSingleton.TimeOffersManager.TryGetLTOPacks();

        Assert.Contains(pack, offered);
        Assert.True(pack.IsOnSale());
        Assert.Equal(100, pack.price);
        EconomyGame.At(EconomyGame.Start.AddHours(23));
        Assert.Equal(100, pack.price);
        EconomyGame.At(EconomyGame.Start.AddHours(24).AddMinutes(1));
        Assert.False(pack.IsOnSale());
        Assert.Equal(200, pack.price);
    }

    [Fact]
    public void AOneTimeOfferPairIsOfferedUntilItIsShownOnce()
    {
        List<PackShopItem> pair = MainSingleton.TimeOffersManager.TryGetNextOTOPacks();

        Assert.Equal(2, pair.Count);
        Assert.Equal(70, EconomyGame.Item<PackShopItem>("pack_oto_b").price);
        Assert.Equal(2, MainSingleton.TimeOffersManager.TryGetNextOTOPacks().Count);
        // The time offers popup closes: a one-time offer ends.
        foreach (PackShopItem pack in pair)
        {
            MainSingleton.PlayerData.DeactivateOfferForItem(pack.id);
        }

        Assert.Null(MainSingleton.TimeOffersManager.TryGetNextOTOPacks());
        Assert.Equal(100, EconomyGame.Item<PackShopItem>("pack_oto_b").price);
    }
}
