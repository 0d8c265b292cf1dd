using System;
using UnityEngine;

/// <summary>
/// A level's look (the RenderParams of its LightmapPreset): lights and their flicker, ambient, fog, shadows, snow,
/// rim light, lightmap, skybox, weather, and the values RenderManager hands to the camera's colour correction and
/// bloom/sun shaft post effects. The defaults are those of the post effects, so a new preset changes nothing there.
/// </summary>
[Serializable]
public class DD2RenderSettings : ScriptableObject
{
    [Header("Lighting")]
    public bool VertexLightingModel;
    public Color LightColor = Color.white;
    public Color BrightLightColor = Color.white;
    public float BrightLightIntensity = 0.5f;
    public AnimationCurve LightIntensityAnimation = new AnimationCurve();
    public Color CounterLightColor = Color.black;
    public Color CounterBrightLightColor = Color.black;
    public float CounterBrightLightIntensity = 0.5f;
    public AnimationCurve CounterLightIntensityAnimation = new AnimationCurve();

    [Header("Ambient")]
    public Color AmbientColor = new Color(0.2f, 0.2f, 0.2f, 1f);
    public float AmbientIntensity = 1f;
    public bool SeparateAmbientForCharacter;
    public Color CharacterAmbientColor = new Color(0.2f, 0.2f, 0.2f, 1f);
    public float CharacterAmbientIntensity = 1f;
    public float CharacterLightAmountInShadow = 1f;
    public Color particlesLightingMultiplicator = Color.white;

    [Header("Fog")]
    public Color fogColor = new Color(0.5f, 0.5f, 0.5f, 0f);
    public float fogEndDistance = 1000f;

    [Header("Shadows")]
    public Color ShadowColor = Color.black;
    public float ShadowIntensity = 0.5f;
    public Color CharacterShadowColor = Color.black;
    public float CharacterShadowIntensity = 0.5f;
    public float ShadowVolumeAspect = 1f;
    public Texture ShadowThresholdMask;
    public bool StaticShadowBlurID;
    public int StaticShadowBlurIterations;
    public float StaticShadowBlurStrength = 1f;

    [Header("Snow")]
    public bool UseSnow;
    public Texture SnowTex;
    public float PrimarySnowIntensity;
    public float SecondarySnowIntensity;

    [Header("Rim light")]
    public Color RimLightColorInShadow = Color.black;
    public Color RimLightColorInLight = Color.black;
    public float RimScale = 1f;

    [Header("Lightmap, sky, weather")]
    public bool UseLightmap;
    public Texture LightmapTexture;
    public GameObject proceduralSkybox;
    public Material proceduralSkyboxMaterial;
    public GameObject WeatherPS;

    [Header("Colour correction")]
    public float Brightness;
    public float Contrast = 1f;
    public float Gamma = 1f;
    public AnimationCurve RedCCCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve GreenCCCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve BlurCCCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    [Header("Bloom and sun shafts")]
    public float BloomIntensity = 1f;
    public Vector4 BloomSaturation = new Vector4(0.3f, 0.59f, 0.11f, 1f);
    public float BloomBlackThreshold = 0.5f;
    public float BloomBlurSpread = 1f;
    public bool UseDirtyGlare;
    public Texture BloomGlareTexture;
    public float BloomGlareIntensity = 1f;
    public Color SunShaftColor = Color.white;
    public float SunShaftIntensity = 1f;
    public Vector3 SunPosition = new Vector3(0f, 1000f, 1000f);
    public float SunShaftBlurRadius = 1f;
    public float SunShaftMaxRadius = 0.5f;
    public float SunShaftRaysThreshold = 0.5f;
    public Texture SunShaftThresholdRamp;

    public Color GetAmbientColor()
    {
        return AmbientColor * AmbientIntensity;
    }

    public Color GetCharacterAmbientColor()
    {
        return CharacterAmbientColor * CharacterAmbientIntensity;
    }

    public float GetCharacterLightAmountInShadow()
    {
        return Mathf.Clamp01(CharacterLightAmountInShadow);
    }

    public Color GetBrightLightColor()
    {
        return BrightLightColor;
    }

    public float GetBrightLightIntensity()
    {
        return BrightLightIntensity;
    }

    public Color GetCounterBrightLightColor()
    {
        return CounterBrightLightColor;
    }

    public float GetCounterBrightLightIntensity()
    {
        return CounterBrightLightIntensity;
    }
}
