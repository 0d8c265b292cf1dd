/*
 * Drives a screen contusion effect that fades over time. Show turns the shader keywords on and
 * clears the init flag. The first Tick afterwards randomizes the wobble and starts the countdown,
 * and each later Tick drains the remaining life until it reaches zero and the settings are
 * switched off. PatchCompose passes life-derived values to the compose material.
 */
using UnityEngine;

public class ContusionPostEffect : PostEffect
{
    float _contusionLifeTime;
    float _contusionRate;
    float _contusionOffsetUp;
    float _contusionOffsetLeft;

    bool _inContusion;
    bool _initiated;

    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword("CONTUSION_ENABLED");
        Shader.DisableKeyword("CONTUSION_DISABLED");

        // Clearing this makes the next Tick's Setup reset life and re-roll the rate and offsets,
        // so each Show restarts at full strength.
        _initiated = false;
    }

    /// <summary>
    /// Runs once per Show: life starts at the initial value, and the rate and offsets are picked
    /// inside their min/max ranges.
    /// </summary>
    void Setup(ContusionPostEffectSettings settings)
    {
        if (_initiated == false)
        {
            _contusionLifeTime = settings.ContusionInitialValue;

            _contusionRate = Random.Range(settings.ContusionRateMin, settings.ContusionRateMax);
            _contusionOffsetUp = Random.Range(settings.ContusionOffsetUpMin, settings.ContusionOffsetUpMax);
            _contusionOffsetLeft = Random.Range(settings.ContusionOffsetLeftMin, settings.ContusionOffsetLeftMax);

            _inContusion = true;

            _initiated = true;
        }
    }

    public override void Hide()
    {
        // While life remains, Hide only clears the flag, which stops Tick from draining life, and
        // the keywords stay on. A later Hide, made with the flag already clear or with no life
        // left, turns the effect off.
        if (_inContusion && _contusionLifeTime > 0f)
        {
            _inContusion = false;
        }
        else
        {
            base.Hide();

            Shader.DisableKeyword("CONTUSION_ENABLED");
            Shader.EnableKeyword("CONTUSION_DISABLED");

            _inContusion = false;
        }
    }

    public override PostEffect.PipelineResetStatus Tick(PostEffectSettings settings)
    {
        ContusionPostEffectSettings curPPSettings = settings as ContusionPostEffectSettings;

        Setup(curPPSettings);

        if (_inContusion)
        {
            _contusionLifeTime -= TimeManager.DeltaTimeScaled * curPPSettings.ContusionFadeoutSpeed;

            if (_contusionLifeTime <= 0f)
            {
                settings.enabled = false;
            }
        }

        return base.Tick(settings as PostEffectSettings);
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        ContusionPostEffectSettings curPPSettings = settings as ContusionPostEffectSettings;

        // Example: initial value 2 and life 1 give (2, 4, 0.5); the third component falls from 1
        // to 0 as the effect fades.
        composeMaterial.SetVector("_contusionValue", new Vector3(
            _contusionLifeTime * 2,
            _contusionLifeTime * 4,
            _contusionLifeTime / curPPSettings.ContusionInitialValue));

        float alpha = _contusionLifeTime;
        float initLife = curPPSettings.ContusionInitialValue;

        Vector2 contusionOffset = new Vector2(Mathf.Cos(_contusionRate * alpha) * _contusionOffsetUp, Mathf.Sin(_contusionRate * alpha) * _contusionOffsetLeft);

        // Scaling by (life/initial) squared shrinks the wobble: at half life the offset is a
        // quarter of its full size.
        contusionOffset *= (alpha * alpha) / (initLife * initLife);

        composeMaterial.SetVector("_contusionOffset", contusionOffset);
        composeMaterial.SetVector("_RedColor", curPPSettings.RedAmount);
        composeMaterial.SetVector("_ContusionSaturation", new Vector3(0.299f, 0.587f, 0.114f));
    }
}
