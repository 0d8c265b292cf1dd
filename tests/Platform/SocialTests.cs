using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The home screen's games service buttons (ASocial_Wrapper over Unity's Social API): sign-in, then the service's
// achievements and leaderboards screens.
public class SocialTests
{
    [Fact]
    public void TheHomeScreensAchievementsAndLeaderboardsButtonsOpenTheServicesScreens()
    {
        UIGame.NewPlayer();
        HomeScreen home = MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        List<string> log = new List<string>();
        Application.LogCallback record = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += record;
        try
        {
            const string signIn = "LeftTop/Objects/SignInButtonObject";
            if (!ASocial_Wrapper.Instance.IsSignedIn) UIGame.Tap(home, signIn);
            Assert.True(ASocial_Wrapper.Instance.IsSignedIn);
            // signed in, the button opens the service's buttons
            UIGame.Tap(home, signIn);
            UIGame.Tap(home, signIn + "/AchivementButtonObject");
            UIGame.Tap(home, signIn + "/LeaderBoardButtonObject");

            Assert.Contains(log, line => line.StartsWith("Social: achievements screen shown"));
            Assert.Contains("Social: leaderboards screen shown", log);
        }
        finally
        {
            Application.logMessageReceived -= record;
        }
    }
}
