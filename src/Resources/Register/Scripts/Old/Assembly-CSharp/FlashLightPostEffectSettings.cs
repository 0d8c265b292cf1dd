using System;
using UnityEngine;

/// <summary>
/// Settings of FlashLightPostEffect, a flash of light at the screen's edge: its speed, its length, its colour.
/// </summary>
public class FlashLightPostEffectSettings : PostEffectSettings
{
    public float FlashlightSpeed = 2f;
    public float FlashlightMaxValue = 1.5f;
    public Vector4 FlashlightColor = new Vector4(1f, 1f, 0.8f, 1f);

    public override Type GetPostEffectType()
    {
        return typeof(FlashLightPostEffect);
    }
}
