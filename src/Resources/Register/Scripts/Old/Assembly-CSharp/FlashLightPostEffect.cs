/*
 * Screen-space flashlight post effect. Show switches the shader keywords on and places the light
 * at the left edge (x = 0) or right edge (x = 1) at a random height from 0.5 to 1. Tick advances
 * _flashlightValue and disables the settings once it passes FlashlightMaxValue. PatchCompose
 * pushes the position and a brightness worked out from that value into global shader vectors. Tick
 * and PatchCompose expect a FlashLightPostEffectSettings.
 */
using UnityEngine;

public class FlashLightPostEffect : PostEffect {
    private float _flashlightValue;
    private Vector4 _flashlightPosition;
    private Vector4 _flashlightAmount;
    public override void Show() {
        base.Show();
        Shader.EnableKeyword("FLASHLIGHT_ENABLED");
        Shader.DisableKeyword("FLASHLIGHT_DISABLED");
        // Picks a side with even odds.
        if ((double)Random.value > 0.5) {
            _flashlightPosition = new Vector4(1f,
                                              Random.value * 0.5f + 0.5f,
                                              0.8f,
                                              1f);
        }
        else {
            _flashlightPosition = new Vector4(0.0f,
                                              Random.value * 0.5f + 0.5f,
                                              0.8f,
                                              1f);
        }
        // Reset so each Show starts the flash from full brightness.
        _flashlightValue = 0.0f;
    }

    public override void Hide() {
        base.Hide();
        Shader.DisableKeyword("FLASHLIGHT_ENABLED");
        Shader.EnableKeyword("FLASHLIGHT_DISABLED");
    }

    public override void Init(PostEffectSettings settings,
                              Camera postProcessManagerCamera,
                              RenderTextureManager renderTextureManager) { }

    public override PipelineResetStatus Tick(PostEffectSettings settings) {
        FlashLightPostEffectSettings flashLightPostEffectSettings = settings as FlashLightPostEffectSettings;
        // Value grows by FlashlightSpeed per second of frame time.
        _flashlightValue += Time.deltaTime * flashLightPostEffectSettings.FlashlightSpeed;
        if (_flashlightValue > (double)flashLightPostEffectSettings.FlashlightMaxValue)
            settings.enabled = false;
        return base.Tick(settings);
    }

    public override void PatchCompose(PostEffectSettings settings,
                                      Material composeMaterial) {
        FlashLightPostEffectSettings flashLightPostEffectSettings = settings as FlashLightPostEffectSettings;
        Shader.SetGlobalVector("_FlashlightPosition", _flashlightPosition);
        // Brightness is color * (cos(v²) / 2 + 0.5) / 2. At v = 0 this is half the color. At v =
        // √π ≈ 1.77, cos π = -1 gives 0. It pulses faster as v grows.
        _flashlightAmount = flashLightPostEffectSettings.FlashlightColor *
                            (Mathf.Cos(_flashlightValue * _flashlightValue) / 2f + 0.5f) / 2f;
        Shader.SetGlobalVector("_FlashlightAmount", _flashlightAmount);
    }
}
