using UnityEngine;

/// <summary>
/// The level's colour correction: brightness, contrast, gamma and the channels' ramp, applied in the compose.
/// </summary>
public class ColorCorrectionPostEffect : PostEffect
{
    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword("COLOR_CORRECTION_ENABLED");
        Shader.DisableKeyword("COLOR_CORRECTION_DISABLED");
    }

    public override void Hide()
    {
        base.Hide();

        Shader.DisableKeyword("COLOR_CORRECTION_ENABLED");
        Shader.EnableKeyword("COLOR_CORRECTION_DISABLED");
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        ColorCorrectionPostEffectSettings colorSettings = settings as ColorCorrectionPostEffectSettings;

        composeMaterial.SetTexture("_ColorCorrectionRamp", colorSettings.ColorCorrectionRamp);
        composeMaterial.SetVector("_BrightnessContrastGamma",
            new Vector4(colorSettings.brightness, colorSettings.contrast, colorSettings.gamma, 0f));
    }
}
