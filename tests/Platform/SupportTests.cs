using System.Linq;
using UnityEngine;
using Xunit;

// The support screen (HelShiftPopup, the settings' support button) opens through HelpShiftHelper for the player's id.
public class SupportTests
{
    public SupportTests() { Engine.Reset(); }

    [Fact]
    public void SupportOpensWithThePlayerId()
    {
        HelpShiftHelper.Init();
        ServiceLog.Clear();

        HelpShiftHelper.Open("player-42");

        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("CustomerSupport: support opened for user player-42"));
        Assert.Contains("player_id=player-42", ServiceLog.Entries.Last());
    }

    [Fact]
    public void BadgeIsHiddenWithoutUnreadAnswers()
    {
        HelpShiftHelper.Init();
        GameObject badge = new GameObject("Badge");
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.transform.parent = badge.transform;
        int shown = -1;

        HelpShiftHelper.UpdateBadgeLabel(ref shown, label);

        Assert.Equal(0, shown);
        Assert.False(badge.activeSelf);
    }
}
