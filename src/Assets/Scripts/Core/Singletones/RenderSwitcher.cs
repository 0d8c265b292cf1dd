using UnityEngine;

/// <summary>
/// Switches the engine's rendering to what the device's quality category allows (NormandyQualityRenderSettings):
/// multisample antialiasing on or off.
/// </summary>
public static class RenderSwitcher
{
	private const int ANTIALIASING_SAMPLES = 2;

	public static void Init()
	{
		QualitySettings.antiAliasing = NormandyQualityRenderSettings.AntialiasingEnabled ? ANTIALIASING_SAMPLES : 0;
	}
}
