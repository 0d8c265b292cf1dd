using UnityEngine;
using Xunit;

// The camera's post effects as gameplay switches them: the gameplay camera from its prefab, as Boot and LevelCreator
// make it, and CameraRoot's calls (a hit's blur, the bullet camera's blur, their clearing); an effect goes on, lives
// by its own rule, and goes off.
public class PostEffectsTests
{
    HitBlurPostEffectSettings _hitBlur;
    ContusionPostEffectSettings _contusion;

    // on a device whose quality settings give it this set of post effects
    void StartCamera(NormandyQualityRenderSettings.EPostEffectsSet postEffects)
    {
        Engine.Reset();
        NormandyQualityRenderSettings.PostEffectsSet = postEffects;
        HitBlurPostEffect.BulletCam = false;
        CameraRoot camera = Utils.Helper_InstantiateIfNotPresent<CameraRoot>();
        _hitBlur = camera.GetComponent<HitBlurPostEffectSettings>();
        _contusion = camera.GetComponent<ContusionPostEffectSettings>();
        Engine.Frames(2);
    }

    [Fact]
    public void AHitsBlurGoesOnAndFadesOff()
    {
        StartCamera(NormandyQualityRenderSettings.EPostEffectsSet.Full);
        CameraRoot.EnableCustomSpecialEffect(typeof(HitBlurPostEffect));
        Engine.Frame();
        Assert.True(_hitBlur.enabled);

        Engine.Frames(30); // 1 s: the blur fades at FadeoutSpeed 2 a second
        Assert.False(_hitBlur.enabled);
        Assert.False(_contusion.enabled);
    }

    [Fact]
    public void TheBlurHoldsWhileTheBulletCameraRunsUntilItIsCleared()
    {
        StartCamera(NormandyQualityRenderSettings.EPostEffectsSet.Full);
        CameraRoot.PlayBulletCamPostEffect();
        Engine.Frames(60);
        Assert.True(_hitBlur.enabled);

        CameraRoot.ClearHitEffects();
        CameraRoot.ClearBulletCamPostEffect();
        Engine.Frame();
        Assert.False(_hitBlur.enabled);
    }

    [Fact]
    public void WithPostEffectsOffInTheQualitySettingsAHitSwitchesNothingOn()
    {
        StartCamera(NormandyQualityRenderSettings.EPostEffectsSet.Off);
        Assert.Null(CameraRoot.PostProcess);
        CameraRoot.EnableCustomSpecialEffect(typeof(HitBlurPostEffect));
        Engine.Frame();
        Assert.False(_hitBlur.enabled);
    }
}
