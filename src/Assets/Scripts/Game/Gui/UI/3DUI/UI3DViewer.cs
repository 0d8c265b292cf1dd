/*
 * Starts a looping animation at Start when AnimationName is not empty. Every frame it writes fixed
 * fog values, light directions and colours, and ambient and shadow settings into global shader
 * properties, and switches the SNOW_OFF keyword on. These are global, so they apply to every
 * material that reads them.
 */
using UnityEngine;

public class UI3DViewer : MonoBehaviour
{
	public Light	MainLight;
	public Light	CounterLight;
	public Color	AmbientColor = Color.black;
	public string	AnimationName;

	void Start()
	{
		if (AnimationName != string.Empty)
        {
			animation[AnimationName].wrapMode	= WrapMode.Loop;
			animation.Play(AnimationName, PlayMode.StopAll);
		}
	}

	void Update()
	{
		// 0. Устанавливаем общие параметры
		Shader.SetGlobalFloat("_FogDensity",	1f);
		Shader.SetGlobalVector("_FogColor",		Vector3.zero);
		Shader.SetGlobalFloat("_FogDistance",	5000f);

		if (MainLight)
		{
			// Negating forward gives the direction pointing from the scene toward the light.
			Shader.SetGlobalVector("_LightDirection",-MainLight.transform.forward);
			Shader.SetGlobalColor ("_LightColor",	MainLight.color * 2f);
		}

		// With no counter light assigned, the counter-light globals keep whatever value they last
		// had.
		if (CounterLight)
		{
			Shader.SetGlobalVector("_LightDirectionCounter",-CounterLight.transform.forward);
			Shader.SetGlobalColor ("_LightColorCounter",	CounterLight.color * 2f);
		}

		Shader.SetGlobalVector("_AmbientColor",	AmbientColor);
		Shader.SetGlobalVector("_LightingMultiplying",	new Vector4(1f, 1f, 1f, 2f));
		Shader.SetGlobalVector("_ShadowColor",	Color.white);
		Shader.EnableKeyword("SNOW_OFF");
		Shader.DisableKeyword("SNOW_ON");
	}
}
