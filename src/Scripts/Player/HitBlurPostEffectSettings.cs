using System;
using UnityEngine;

/// <summary>
/// Settings of HitBlurPostEffect: the blur's strength on a hit and during a bullet camera, its fading, its centre.
/// </summary>
public class HitBlurPostEffectSettings : PostEffectSettings
{
    public float BlurStrength = 0.5f;
    public float BulletCamBlurStrength = 0.3f;
    public float FadeoutSpeed = 2f;
    public Vector4 Center = new Vector4(0.5f, 0.5f, 0f, 0f);

    public override Type GetPostEffectType()
    {
        return typeof(HitBlurPostEffect);
    }
}
