using System;
using UnityEngine;

/// <summary>
/// Settings of ContusionPostEffect, the stun of a heavy hit: its strength and fading, the shaking of the view, red.
/// </summary>
public class ContusionPostEffectSettings : PostEffectSettings
{
    public float ContusionInitialValue = 1f;
    public float ContusionFadeoutSpeed = 0.5f;
    public float ContusionRateMin = 5f;
    public float ContusionRateMax = 10f;
    public float ContusionOffsetUpMin = 0.01f;
    public float ContusionOffsetUpMax = 0.03f;
    public float ContusionOffsetLeftMin = 0.01f;
    public float ContusionOffsetLeftMax = 0.03f;
    public Vector4 RedAmount = new Vector4(1f, 0.2f, 0.2f, 1f);

    public override Type GetPostEffectType()
    {
        return typeof(ContusionPostEffect);
    }
}
