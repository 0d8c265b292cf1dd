using UnityEngine;
using Xunit;

// The VIP event as the home screen shows it: its start shows its best prize, VIEW EVENT opens its tiers, whose DETAILS
// show the prize and RULES the rules.
public class VIPEventTests
{
    public VIPEventTests()
    {
        UIGame.NewPlayer();
    }

    static T Window<T>() where T : NUIWindow
    {
        return MainSingleton.NUI.windowManager.FindActiveWindowOfType<T>();
    }

    [Fact]
    public void TheEventsStartShowsItsPrizeAndItsScreenItsDetailsAndRules()
    {
        MainSingleton.NUI.OpenHomeScreen();
        UIGame.Frames(3);
        VIPEventLaunchPopup launch = Window<VIPEventLaunchPopup>();
        Assert.NotNull(launch);
        Assert.Equal("KAR98K", UIGame.Label(launch, "All/Weapon/Front/WeaponPanel/Name").text);

        UIGame.Tap(launch, "All/ViewEventButton");
        UIGame.Frames(3);
        Transform tiers = MainSingleton.NUI.screen.transform.Find("VIPEventInfo/Tiers");
        Assert.True(tiers.gameObject.activeInHierarchy);
        Assert.Equal("x2000", UIGame.Label(tiers, "TierTemplate(Clone)/RewardsRoot/FirstReward/Center/Amount").text);

        foreach (VIPEventRewardView tier in tiers.GetComponentsInChildren<VIPEventRewardView>())
            if (tier.transform.Find("RewardsRoot/ThirdReward/DetailsButton").gameObject.activeSelf)
                UIGame.Tap(tier, "RewardsRoot/ThirdReward/DetailsButton");
        UIGame.Frames(3);
        VIPEventItemDetailPopup details = Window<VIPEventItemDetailPopup>();
        Assert.NotNull(details);
        Assert.Equal("KAR98K", UIGame.Label(details, "All/Weapon/WeaponInfo/Name").text);
        UIGame.Tap(details, "All/CloseButton");
        UIGame.Frames(3);

        UIGame.Tap(MainSingleton.NUI.screen, "VIPEventInfo/RulesButton");
        UIGame.Frames(3);
        Assert.True(NUIWindow.IsOpened<VIPEventRulesPopup>());
        Assert.False(NUIWindow.IsOpened<VIPEventItemDetailPopup>());
    }
}
