using System;
using UnityEngine;

/// <summary>
/// Settings of BloomSunShaftPostEffect: the bloom's, the glare's and the sun shafts' (set from the level's lightmap
/// preset by RenderManager).
/// </summary>
public class BloomSunShaftPostEffectSettings : PostEffectSettings
{
    public float blurSpread = 1f;
    public Vector4 saturation = new Vector4(0.3f, 0.59f, 0.11f, 1f);
    public float blackThreshold = 0.5f;
    public float intensity = 1f;

    public bool UseDirtyGlare;
    public Texture GlareTexture;
    public float GlareIntensity = 1f;

    public Color SunColor = Color.white;
    public float SunIntensity = 1f;
    public Vector3 SunPosition = new Vector3(0f, 1000f, 1000f);
    public float SunShaftBlurRadius = 1f;
    public float SunShaftMaxRadius = 0.5f;
    public float SunShaftRaysThreshold = 0.5f;
    public Texture SunShaftTresholdRamp;

    public override Type GetPostEffectType()
    {
        return typeof(BloomSunShaftPostEffect);
    }
}
