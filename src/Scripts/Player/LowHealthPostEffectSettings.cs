using System;
using UnityEngine;

/// <summary>
/// Settings of LowHealthPostEffect: the colour of the edge and its beat between two strengths.
/// </summary>
public class LowHealthPostEffectSettings : PostEffectSettings
{
    public Color Color = new Color(0.8f, 0f, 0f, 1f);
    public float MinAmount = 0.3f;
    public float MaxAmount = 0.8f;
    public float BeatSpeed = 1f;

    public override Type GetPostEffectType()
    {
        return typeof(LowHealthPostEffect);
    }
}
