using UnityEngine;
using Xunit;

// The camera's post effects as gameplay switches them (CameraRoot.EnableCustomSpecialEffect / ClearHitEffects go
// to these calls of its PostProcessManager): an effect goes on, lives by its own rule, and goes off.
public class PostEffectsTests
{
    readonly PostProcessManager _manager;
    readonly HitBlurPostEffectSettings _hitBlur;
    readonly ContusionPostEffectSettings _contusion;

    public PostEffectsTests()
    {
        Engine.Reset();
        HitBlurPostEffect.BulletCam = false;
        GameObject camera = new GameObject("Camera", typeof(Camera));
        PostProcessConfiguration configuration = camera.AddComponent<PostProcessConfiguration>();
        _hitBlur = camera.AddComponent<HitBlurPostEffectSettings>();
        _hitBlur.enabled = false;
        _contusion = camera.AddComponent<ContusionPostEffectSettings>();
        _contusion.enabled = false;
        _manager = camera.AddComponent<PostProcessManager>();
        _manager.defaultConfiguration = configuration;
        Engine.Frames(2);
    }

    [Fact]
    public void HitBlurGoesOnAndFadesOff()
    {
        _manager.PlayEffectIfExists(typeof(HitBlurPostEffect));
        Engine.Frame();
        Assert.True(_hitBlur.enabled);

        Engine.Frames(30); // 1 s: the blur fades at FadeoutSpeed 2 a second
        Assert.False(_hitBlur.enabled);
        Assert.False(_contusion.enabled);
    }

    [Fact]
    public void HitBlurHoldsWhileABulletCameraRuns()
    {
        HitBlurPostEffect.BulletCam = true;
        _manager.PlayEffectIfExists(typeof(HitBlurPostEffect));
        Engine.Frames(60);
        Assert.True(_hitBlur.enabled);

        _manager.StopEffectIfExists(typeof(HitBlurPostEffect));
        Engine.Frame();
        Assert.False(_hitBlur.enabled);
    }

    [Fact]
    public void AnEffectThatTheConfigurationLacksIsIgnored()
    {
        _manager.PlayEffectIfExists(typeof(FlashLightPostEffect));
        Engine.Frames(2);
        Assert.False(_hitBlur.enabled);
        Assert.False(_contusion.enabled);
    }
}
