using System;
using System.Collections.Generic;

// The VIP events' views: the button and the full view on the home screen, the launch popup and the tier reward popup.
public class VIPEventsUIView : IVIPEventsUIView
{
    public event Action FullInfoRequested = delegate { };

    public IVIPEventShortInfoUIView GetEventShortInfo()
    {
        HomeScreen homeScreen = MainSingleton.NUI.screen as HomeScreen;
        return homeScreen != null ? homeScreen.vipEventButton : null;
    }

    public IVIPEventInfoUIView GetEventInfo()
    {
        HomeScreen homeScreen = MainSingleton.NUI.screen as HomeScreen;
        return homeScreen != null ? homeScreen.vipEventScreen : null;
    }

    public bool ShowEventPopup(IReward reward, DateTime endDate)
    {
        WeaponShopItem weapon = reward != null ? reward.CommonShopItem as WeaponShopItem : null;
        if (weapon == null)
        {
            return false;
        }
        VIPEventLaunchPopup popup = VIPEventLaunchPopup.Open();
        popup.Init(weapon, endDate);
        popup.FullInfoRequested += () => FullInfoRequested();
        return true;
    }

    public void ShowRewardPopup(int goal, IEnumerable<IReward> rewards)
    {
        VIPEventRewardsPopup.Open().Init(goal, rewards);
    }
}
