using System;
using UnityEngine;

/// <summary>
/// Settings of MotionBlurPostEffect: the velocity field's size, what blurs, and how much.
/// </summary>
public class MotionBlurPostEffectSettings : PostEffectSettings
{
    public enum VelocityBufferSize
    {
        Low,
        High
    }

    public VelocityBufferSize velocityBufferSize = VelocityBufferSize.Low;
    public bool stretchBlurredGeometry;
    public LayerMask cullingMask = -1;
    public float blurScale = 1f;

    public override Type GetPostEffectType()
    {
        return typeof(MotionBlurPostEffect);
    }
}
