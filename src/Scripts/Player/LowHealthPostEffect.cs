using UnityEngine;

/// <summary>
/// The red, beating edge of the view while the player's health is low; it goes off by itself once the health is
/// no longer low (or when CameraRoot clears it).
/// </summary>
public class LowHealthPostEffect : PostEffect
{
    private float _time;
    private float _amount;

    public float Amount
    {
        get { return _amount; }
    }

    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword("LOW_HEALTH_ENABLED");
        Shader.DisableKeyword("LOW_HEALTH_DISABLED");

        _time = 0f;
    }

    public override void Hide()
    {
        base.Hide();

        Shader.DisableKeyword("LOW_HEALTH_ENABLED");
        Shader.EnableKeyword("LOW_HEALTH_DISABLED");

        _amount = 0f;
    }

    public override PipelineResetStatus Tick(PostEffectSettings settings)
    {
        LowHealthPostEffectSettings lowHealthSettings = settings as LowHealthPostEffectSettings;

        if (IsVisible)
        {
            if (!PlayerRoot.LowHealth)
            {
                settings.enabled = false;
            }
            else
            {
                _time += TimeManager.DeltaTimeScaled;
                float beat = 0.5f + 0.5f * Mathf.Sin(_time * lowHealthSettings.BeatSpeed * 2f * Mathf.PI);
                _amount = Mathf.Lerp(lowHealthSettings.MinAmount, lowHealthSettings.MaxAmount, beat);
            }
        }

        return base.Tick(settings);
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        LowHealthPostEffectSettings lowHealthSettings = settings as LowHealthPostEffectSettings;

        composeMaterial.SetColor("_LowHealthColor", lowHealthSettings.Color);
        composeMaterial.SetFloat("_LowHealthAmount", _amount);
    }
}
