using System;
using UnityEngine;

/// <summary>
/// Settings of ColorCorrectionPostEffect, set from the level's lightmap preset: brightness, contrast, gamma and a
/// curve per colour channel, baked into a ramp texture.
/// </summary>
public class ColorCorrectionPostEffectSettings : PostEffectSettings
{
    private const int RAMP_SIZE = 256;

    public float brightness;
    public float contrast = 1f;
    public float gamma = 1f;
    public AnimationCurve red = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve green = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve blue = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private Texture2D _ramp;

    public Texture2D ColorCorrectionRamp
    {
        get
        {
            if (_ramp == null)
            {
                UpdateColorCorrectionRamp();
            }
            return _ramp;
        }
    }

    public void UpdateColorCorrectionRamp()
    {
        if (_ramp == null)
        {
            _ramp = new Texture2D(RAMP_SIZE, 4, TextureFormat.ARGB32, false);
            _ramp.wrapMode = TextureWrapMode.Clamp;
        }

        for (int i = 0; i < RAMP_SIZE; i++)
        {
            float x = i / (RAMP_SIZE - 1f);
            Color c = new Color(
                Mathf.Clamp01(red.Evaluate(x)),
                Mathf.Clamp01(green.Evaluate(x)),
                Mathf.Clamp01(blue.Evaluate(x)),
                1f);
            for (int y = 0; y < 4; y++)
            {
                _ramp.SetPixel(i, y, c);
            }
        }
        _ramp.Apply();
    }

    public override Type GetPostEffectType()
    {
        return typeof(ColorCorrectionPostEffect);
    }
}
