using Xunit;
using Zenmetor.VideoAds;
using Zenmetor.VideoAds.Providers;

// The bank's rewarded video: VideoAds plays the AdColony provider's video and reports the reward it grants.
public class RewardedVideoTests
{
    [Fact]
    public void WatchedVideoGrantsItsReward()
    {
        VideoAds.Init(new IProvider[] { new AdColonyProvider("version:1.0,store:google", "app", "video_zone") });
        uint granted = 0;
        int started = 0, finished = 0;
        System.Action<uint> onReward = amount => granted += amount;
        System.Action onStarted = () => started++, onFinished = () => finished++;
        VideoAds.onReward += onReward;
        VideoAds.onStarted += onStarted;
        VideoAds.onFinished += onFinished;
        try
        {
            Assert.True(VideoAds.isAvailable);
            uint expected = VideoAds.GetExpectedReward();

            VideoAds.Show();

            Assert.True(expected > 0);
            Assert.Equal(expected, granted);
            Assert.Equal(1, started);
            Assert.Equal(1, finished);
            Assert.True(VideoAds.isAvailable);
        }
        finally
        {
            VideoAds.onReward -= onReward;
            VideoAds.onStarted -= onStarted;
            VideoAds.onFinished -= onFinished;
        }
    }
}
