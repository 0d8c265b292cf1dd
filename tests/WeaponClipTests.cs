using Xunit;

// The clip rules that shooting and reloading rest on.
public class WeaponClipTests
{
    [Fact]
    public void ShotsEmptyTheClipAndAReloadFillsIt()
    {
        WeaponClip clip = new WeaponClip();
        clip.ClipSize = 5;
        Assert.True(clip.IsFull);

        clip.DecBullet();
        clip.DecBullet();
        Assert.Equal(3f, clip.BulletsInClip);
        Assert.False(clip.NeedReload);

        for (int i = 0; i < 5; i++) clip.DecBullet();
        Assert.True(clip.IsEmpty);
        Assert.Equal(0f, clip.BulletsInClip);

        clip.IncBullet();
        Assert.Equal(1f, clip.BulletsInClip);
        Assert.True(clip.NeedReload);

        clip.Reload();
        Assert.True(clip.IsFull);
    }

    [Fact]
    public void ALargerClipKeepsAFullClipFullAndAPartOfOneAsItIs()
    {
        WeaponClip full = new WeaponClip();
        full.ClipSize = 5;
        full.ClipSize = 8;
        Assert.Equal(8f, full.BulletsInClip);

        WeaponClip used = new WeaponClip();
        used.ClipSize = 5;
        used.DecBullet(2f);
        used.ClipSize = 8;
        Assert.Equal(3f, used.BulletsInClip);
        used.ClipSize = 2;
        Assert.Equal(2f, used.BulletsInClip);
    }

    [Fact]
    public void ATeslaCoilDrainsItsClipInParts()
    {
        WeaponClip clip = new WeaponClip();
        clip.ClipSize = 10;
        clip.DecBullet(0.25f);
        Assert.Equal(9.75f, clip.BulletsInClip);
        clip.IncBullet();
        Assert.Equal(10f, clip.BulletsInClip);
    }
}
