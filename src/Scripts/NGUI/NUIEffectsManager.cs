/*
 * Looks up three UI shaders by name once in Awake and exposes them read-only. Shader.Find returns
 * null for a shader that isn't in the build, so callers may receive null.
 */
using UnityEngine;

public class NUIEffectsManager : MonoBehaviour
{
	public Material fontDistortion;
	public Material atlasHomeDistortion;
	public Texture distortionRampHome;

	public Shader coloredShader { get; private set; }
	public Shader coloredGrayScaleShader { get; private set; }
	public Shader selfLumShader { get; private set; }

	void Awake()
	{
		coloredShader = Shader.Find("RBC/UI/UI-Colored");
		coloredGrayScaleShader = Shader.Find("RBC/UI/UI-Colored-GrayScale");
		selfLumShader = Shader.Find("RBC/UI/UI-Colored-Selflum");
	}
}
