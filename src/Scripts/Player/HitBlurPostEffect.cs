using UnityEngine;

/// <summary>
/// The blur of a hit: a hit blurs the view, which clears as the blur fades (its settings switch off at the end).
/// While a bullet camera runs (BulletCam) the blur holds.
/// </summary>
public class HitBlurPostEffect : PostEffect
{
    public static bool BulletCam;

    private float _blur;

    public float Blur
    {
        get { return _blur; }
    }

    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword("HIT_BLUR_ENABLED");
        Shader.DisableKeyword("HIT_BLUR_DISABLED");

        _blur = 1f;
    }

    public override void Hide()
    {
        base.Hide();

        Shader.DisableKeyword("HIT_BLUR_ENABLED");
        Shader.EnableKeyword("HIT_BLUR_DISABLED");

        _blur = 0f;
    }

    public override PipelineResetStatus Tick(PostEffectSettings settings)
    {
        HitBlurPostEffectSettings hitBlurSettings = settings as HitBlurPostEffectSettings;

        if (IsVisible && !BulletCam)
        {
            _blur -= TimeManager.DeltaTimeScaled * hitBlurSettings.FadeoutSpeed;
            if (_blur <= 0f)
            {
                _blur = 0f;
                settings.enabled = false;
            }
        }

        return base.Tick(settings);
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        HitBlurPostEffectSettings hitBlurSettings = settings as HitBlurPostEffectSettings;

        float strength = BulletCam ? hitBlurSettings.BulletCamBlurStrength : hitBlurSettings.BlurStrength * _blur;
        composeMaterial.SetFloat("_HitBlurStrength", strength);
        composeMaterial.SetVector("_HitBlurCenter", hitBlurSettings.Center);
    }
}
