using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The time offers on coming home: the one-time offer and the limited-time offer, each a popup of two packs side by side
// (name and buy button). Each is marked as displayed in the save once shown, so neither comes at the next start.
public class TimeOffersTests
{
    public TimeOffersTests() { UIGame.NewPlayer(); }

    static List<string> GoHome()
    {
        Application.LoadLevel("maps");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 300));
        Engine.Frames(2);
        List<string> titles = new List<string>();
        foreach (NUIWindow w in MainSingleton.NUI.windowManager.activeWindows)
            if (w is TimeOffersPopup) titles.Add(UIGame.Label(w, "Title").text);
        return titles;
    }

    [Fact]
    public void TheOneTimeAndTheLimitedTimeOffersComeOnce()
    {
        string oto = Zenmetor.Localization.Strings.GetString("IDS_OTO_STATIC_TEXT");
        string lto = Zenmetor.Localization.Strings.GetString("IDS_LTO_STATIC_TEXT");
        Assert.Equal(new[] { lto, oto }, GoHome());

        TimeOffersPopup top = MainSingleton.NUI.windowManager.FindActiveWindowOfType<TimeOffersPopup>();
        Assert.Equal(((PackShopItem)MainSingleton.ShopData.ShopConfig.FindItemById("pack_lto_a")).name, UIGame.Label(top, "Pack1/Name").text);
        Assert.Equal("BUY", UIGame.Label(top, "Pack2/ButtonBuy/Label1").text);
        UIGame.Tap(top, "CloseButton");
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<TimeOffersPopup>(), "CloseButton");
        Assert.False(TimeOffersPopup.IsOpened());

        UIGame.Restart();
        Assert.Empty(GoHome());
    }
}
