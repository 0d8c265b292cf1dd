using System;
using UnityEngine;

/// <summary>
/// Settings of BloomPostEffect: the blur's quality and size, the bright pass (threshold, saturation, intensity).
/// </summary>
public class BloomPostEffectSettings : PostEffectSettings
{
    public enum BlurQuality
    {
        Low,
        Medium,
        High
    }

    public enum BloomSize
    {
        Small,
        Large
    }

    public BlurQuality blurQuality = BlurQuality.Medium;
    public BloomSize bloomSize = BloomSize.Small;
    public float blurSpread = 1f;
    public Vector4 saturation = new Vector4(0.3f, 0.59f, 0.11f, 1f);
    public float blackThreshold = 0.5f;
    public float intensity = 1f;
    public bool masked;

    public override Type GetPostEffectType()
    {
        return typeof(BloomPostEffect);
    }
}
