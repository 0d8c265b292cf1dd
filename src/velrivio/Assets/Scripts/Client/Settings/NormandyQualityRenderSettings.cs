/*
 * Holds static render, sound and feature switches for game code to read, filled from per-category
 * presets. DefaultInitialization applies SetupQualityCategory for every EQualityCategory name,
 * which writes Unity QualitySettings, Shader.globalMaximumLOD and the static fields. It then
 * stores each result with BaseQualitySettings.SaveToDictionary under the category name.
 * SetupQualityCategoryForCurrentDevice imports the DQ config, from the local copy or else the
 * bundled resource, and starts a check for a newer server copy. It then loads the stored set keyed
 * by the device, falling back to "UltraHigh". That fallback relies on an entry stored under
 * "UltraHigh", which DefaultInitialization provides.
 */
using System;
using UnityEngine;

public class NormandyQualityRenderSettings : BaseQualitySettings
{
	public enum EQualityCategory
	{
		LowEnd,
		Average,
		HiEnd,
		UltraHigh,
		HiEndSlowFragmentsCalculations,
		Invalid,
		NotSupported
	}

	public enum EScreenType
	{
		PhoneScreen,
		TabletScreen
	}

	public enum EPostEffectsSet
	{
		Full,
		Simplified,
		Off
	}

	public enum ERagdollQuality
	{
		Full,
		Simplified,
		Off
	}

	public enum ANIMATIONS_QUALITY
	{
		AnimationsQualityBad,
		AnimationsQualityGood
	}

	public enum ADDITIONAL_PARTICLES_EFFECTS_USAGE
	{
		ADDITIONAL_PARTICLES_EFFECTS_DISABLED,
		ADDITIONAL_PARTICLES_EFFECTS_ONLY_MANDATORY,
		ADDITIONAL_PARTICLES_EFFECTS_FULL
	}

	private static bool _useDeadBodiesSnapshot = false;

	private static ERagdollQuality _ragdollQuality = ERagdollQuality.Full;

	private static bool _soundsFullVarity = true;

	private static bool _refractiveWater = false;

	private static bool _useDynamicShadows = false;

	/// <summary>
	/// 2048 stays in place for most presets; LowEnd sets it to 0.
	/// </summary>
	private static int _shadowMapSize = 2048;

	private static bool _blurStaticShadows = false;

	private static EPostEffectsSet _postEffectsSet = EPostEffectsSet.Full;

	private static ADDITIONAL_PARTICLES_EFFECTS_USAGE _useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED;

	private static ANIMATIONS_QUALITY _animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityBad;

	private static SkinQuality _aiBoneWeightQuality = SkinQuality.Auto;

	private static bool _useVertexColorsBakeData = true;

	private static bool _antialiasingEnabled = true;

	private static bool _dynamicEnvironment = true;

	private static bool _useNormalMaps = true;

	private static bool _useLightmaps = true;

	private static bool _upsellEnabled = false;

	/// <summary>
	/// The presets write Shader.globalMaximumLOD directly rather than through ShaderGlobalLOD, so
	/// this field changes only when the property setter is called.
	/// </summary>
	private static int _shaderGlobalLOD;

	private static float _resolutionScale = 1f;

	private static bool _decals = true;

	private static bool _blurReflection = false;

	private static bool _showFlurryAds = false;

	private static bool _showRateMe = true;

	/// <summary>
	/// Kept static so that the same tagged file object checked in LoadConfig is the one
	/// Handle_CheckFinished downloads.
	/// </summary>
	private static DynamicContent.IETaggedFile _config;

	/// <summary>
	/// Names are parsed back into enum values in declaration order, for example "HiEnd" applies the
	/// HiEnd preset and is saved as "HiEnd". Order matters because presets do not all write the
	/// same fields. Only LowEnd writes _showRateMe, so the false it sets carries into every
	/// category saved after it. NotSupported applies nothing, so it is saved with whatever
	/// Invalid's UltraHigh preset left in place.
	/// </summary>
	public static void DefaultInitialization()
	{
		string[] names = Enum.GetNames(typeof(EQualityCategory));
		foreach (string categoryName in names)
		{
			SetupQualityCategory((EQualityCategory)Enum.Parse(typeof(EQualityCategory), categoryName));
			BaseQualitySettings.SaveToDictionary(categoryName);
		}
	}

	public static bool UseDeadBodiesSnapshot
	{
		get
		{
			return _useDeadBodiesSnapshot;
		}
		set
		{
			_useDeadBodiesSnapshot = value;
		}
	}

	public static ERagdollQuality RagdollQuality
	{
		get
		{
			return _ragdollQuality;
		}
		set
		{
			_ragdollQuality = value;
		}
	}

	public static bool SoundsFullVarity
	{
		get
		{
			return _soundsFullVarity;
		}
		set
		{
			_soundsFullVarity = value;
		}
	}

	public static bool RefractiveWater
	{
		get
		{
			return _refractiveWater;
		}
		set
		{
			_refractiveWater = value;
		}
	}

	public static bool UseDynamicShadows
	{
		get
		{
			return _useDynamicShadows;
		}
		set
		{
			_useDynamicShadows = value;
		}
	}

	public static int ShadowMapSize
	{
		get
		{
			return _shadowMapSize;
		}
		set
		{
			_shadowMapSize = value;
		}
	}

	public static bool BlurStaticShadows
	{
		get
		{
			return _blurStaticShadows;
		}
		set
		{
			_blurStaticShadows = value;
		}
	}

	public static EPostEffectsSet PostEffectsSet
	{
		get
		{
			return _postEffectsSet;
		}
		set
		{
			_postEffectsSet = value;
		}
	}

	public static ADDITIONAL_PARTICLES_EFFECTS_USAGE UseAdditionalParticleEffects
	{
		get
		{
			return _useAdditionalParticleEffects;
		}
		set
		{
			_useAdditionalParticleEffects = value;
		}
	}

	public static ANIMATIONS_QUALITY AnimationsQuality
	{
		get
		{
			return _animationsQuality;
		}
		set
		{
			_animationsQuality = value;
		}
	}

	public static SkinQuality AIBoneWeightQuality
	{
		get
		{
			return _aiBoneWeightQuality;
		}
		set
		{
			_aiBoneWeightQuality = value;
		}
	}

	public static bool UseVertexColorsBakeData
	{
		get
		{
			return _useVertexColorsBakeData;
		}
		set
		{
			_useVertexColorsBakeData = value;
		}
	}

	public static bool AntialiasingEnabled
	{
		get
		{
			return _antialiasingEnabled;
		}
		set
		{
			_antialiasingEnabled = value;
		}
	}

	public static bool UseDynamicEnvironment
	{
		get
		{
			return _dynamicEnvironment;
		}
		set
		{
			_dynamicEnvironment = value;
		}
	}

	public static bool UseNormalMaps
	{
		get
		{
			return _useNormalMaps;
		}
		set
		{
			_useNormalMaps = value;
		}
	}

	public static bool UseLightmaps
	{
		get
		{
			return _useLightmaps;
		}
		set
		{
			_useLightmaps = value;
		}
	}

	public static bool UpsellEnabled
	{
		get
		{
			return _upsellEnabled;
		}
		set
		{
			_upsellEnabled = value;
		}
	}

	public static int ShaderGlobalLOD
	{
		get
		{
			return _shaderGlobalLOD;
		}
		set
		{
			_shaderGlobalLOD = value;
			// The engine value is set with the field, so the shader LOD limit follows every write
			// through this property.
			Shader.globalMaximumLOD = value;
		}
	}

	public static float ResolutionScale
	{
		get
		{
			return _resolutionScale;
		}
		set
		{
			_resolutionScale = value;
		}
	}

	public static bool Decals
	{
		get
		{
			return _decals;
		}
		set
		{
			_decals = value;
		}
	}

	public static bool BlurReflection
	{
		get
		{
			return _blurReflection;
		}
		set
		{
			_blurReflection = value;
		}
	}

	public static bool ShowFlurryAds
	{
		get
		{
			return _showFlurryAds;
		}
		set
		{
			_showFlurryAds = value;
		}
	}

	public static bool NotSupported()
	{
		// Compared against the literal "NotSupported", the same text as the enum member name.
		return BaseQualitySettings.KeyForDevice() == "NotSupported";
	}

	public static bool ShowRateMe
	{
		get
		{
			return _showRateMe;
		}
		set
		{
			_showRateMe = value;
		}
	}

	private static EQualityCategory QualityCategoryForCurrentDevice
	{
		get
		{
			// UltraHigh is the default when the device key is not a member name. The match is
			// case-sensitive, so "Average" selects Average but "average" falls to UltraHigh.
			EQualityCategory result = EQualityCategory.UltraHigh;
			Type categoryType = typeof(EQualityCategory);
			string deviceKey = BaseQualitySettings.KeyForDevice();
			if (Enum.IsDefined(categoryType, deviceKey))
			{
				result = (EQualityCategory)Enum.Parse(categoryType, deviceKey);
			}
			return result;
		}
	}

	public static EScreenType CurrentScreenSizeType()
	{
		// Returns TabletScreen whatever the device.
		return EScreenType.TabletScreen;
	}

	private static void LoadConfig()
	{
		// The same name template is handed unchanged to DLCConfigsHelper for both the local and
		// the server path.
		string fileName = "DQ{0}.txt";
		try
		{
			string configText = System.Text.Encoding.UTF8.GetString(StorageManager.ReadFromLocation(DLCConfigsHelper.LocalFilePath(fileName)));
			BaseQualitySettings.ImportConfig(configText);
		}
		catch (Exception)
		{
			// Any exception from reading or decoding the local copy falls back to the bundled "DQ"
			// text asset, so a config is always imported before the remote check starts.
			TextAsset asset = ResourcesManager.Load<TextAsset>("DQ");
			BaseQualitySettings.ImportConfig(asset.text);
		}
		string serverPath = DLCConfigsHelper.ServerFilePath(fileName);
		string localPath = DLCConfigsHelper.LocalFilePath(fileName);
		_config = DynamicContent.ETaggedFileFactory.Produce(serverPath, localPath);
		// The check result goes to Handle_CheckFinished. Handle_DownloadFinished does nothing, so
		// a downloaded copy is not imported during this call.
		_config.Check(Handle_CheckFinished);
	}

	private static void Handle_CheckFinished(DynamicContent.IETaggedFileCheck check)
	{
		// A download starts only when the check raised no error, the local copy is not up to date
		// and the server reports Available. Every other outcome ends silently.
		if (check.exception == null && !check.result.isUpToDateLocally && check.result.remoteStatus == Zenmetor.DownloadableFiles.FileStatus.Available)
		{
			_config.Download(Handle_DownloadFinished);
		}
	}

	private static void Handle_DownloadFinished(DynamicContent.IETaggedFileDownload download)
	{
	}

	public static void SetupQualityCategoryForCurrentDevice()
	{
		// LoadConfig runs first so the imported values are present before LoadFromDictionary looks
		// up the device key.
		LoadConfig();
		string deviceKey = BaseQualitySettings.KeyForDevice();
		if (deviceKey != null)
		{
			// An unknown key or a failed load falls back to the "UltraHigh" set, and so does a
			// null key below.
			if (!BaseQualitySettings.LoadFromDictionary(deviceKey))
			{
				BaseQualitySettings.LoadFromDictionary("UltraHigh");
			}
		}
		else
		{
			BaseQualitySettings.LoadFromDictionary("UltraHigh");
		}
	}

	private static void SetupQualityCategory(EQualityCategory qualityCategory)
	{
		switch (qualityCategory)
		{
		// NotSupported changes neither Unity settings nor fields, so the previous values remain.
		case EQualityCategory.NotSupported:
			break;
		case EQualityCategory.LowEnd:
			// The quality level index refers to the project's Unity quality list. A
			// masterTextureLimit of 3 drops three mip levels, so textures render at one eighth of
			// their width and height.
			QualitySettings.SetQualityLevel(3);
			QualitySettings.blendWeights = BlendWeights.TwoBones;
			// Written straight to the engine, bypassing ShaderGlobalLOD, so _shaderGlobalLOD keeps
			// its old value.
			Shader.globalMaximumLOD = 101;
			QualitySettings.masterTextureLimit = 3;
			_useVertexColorsBakeData = false;
			_shadowMapSize = 0;
			_showFlurryAds = true;
			_postEffectsSet = EPostEffectsSet.Off;
			_useDynamicShadows = false;
			_useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED;
			_aiBoneWeightQuality = SkinQuality.Bone1;
			_refractiveWater = false;
			_soundsFullVarity = false;
			_ragdollQuality = ERagdollQuality.Off;
			_useDeadBodiesSnapshot = false;
			_upsellEnabled = true;
			_blurReflection = false;
			_blurStaticShadows = false;
			_dynamicEnvironment = false;
			_useNormalMaps = false;
			_decals = false;
			_useLightmaps = true;
			_resolutionScale = 1f;
			_antialiasingEnabled = false;
			_showRateMe = false;
			// Every preset sets AnimationsQualityGood, so AnimationsQualityBad remains only as the
			// field's initial value.
			_animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityGood;
			break;
		case EQualityCategory.Average:
			// Unlike HiEnd, Average enables dynamic shadows, but it halves texture resolution with
			// masterTextureLimit 1. It leaves _showRateMe as it was.
			QualitySettings.SetQualityLevel(1);
			QualitySettings.blendWeights = BlendWeights.TwoBones;
			Shader.globalMaximumLOD = 301;
			QualitySettings.masterTextureLimit = 1;
			_useVertexColorsBakeData = true;
			_shadowMapSize = 2048;
			_showFlurryAds = true;
			_postEffectsSet = EPostEffectsSet.Off;
			_useDynamicShadows = true;
			_useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_ONLY_MANDATORY;
			_aiBoneWeightQuality = SkinQuality.Bone2;
			_refractiveWater = true;
			_soundsFullVarity = false;
			_dynamicEnvironment = false;
			_ragdollQuality = ERagdollQuality.Simplified;
			_useDeadBodiesSnapshot = true;
			_upsellEnabled = true;
			_blurReflection = false;
			_blurStaticShadows = false;
			_useNormalMaps = false;
			_decals = false;
			_useLightmaps = true;
			_resolutionScale = 1f;
			_antialiasingEnabled = false;
			_animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityGood;
			break;
		case EQualityCategory.HiEnd:
			QualitySettings.SetQualityLevel(0);
			QualitySettings.blendWeights = BlendWeights.FourBones;
			Shader.globalMaximumLOD = 301;
			QualitySettings.masterTextureLimit = 0;
			_useVertexColorsBakeData = true;
			_shadowMapSize = 2048;
			_showFlurryAds = true;
			_postEffectsSet = EPostEffectsSet.Off;
			_useDynamicShadows = false;
			_useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_FULL;
			_aiBoneWeightQuality = SkinQuality.Bone4;
			_refractiveWater = true;
			_soundsFullVarity = true;
			_ragdollQuality = ERagdollQuality.Full;
			_useDeadBodiesSnapshot = true;
			_upsellEnabled = true;
			_dynamicEnvironment = true;
			_blurReflection = false;
			_blurStaticShadows = true;
			_useNormalMaps = true;
			_decals = false;
			_useLightmaps = true;
			// HiEnd is the only preset with a resolution scale below 1, at 0.6 of full.
			_resolutionScale = 0.6f;
			_antialiasingEnabled = true;
			_animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityGood;
			break;
		// This preset matches UltraHigh except for Simplified post effects and unblurred
		// reflections.
		case EQualityCategory.HiEndSlowFragmentsCalculations:
			QualitySettings.SetQualityLevel(0);
			QualitySettings.blendWeights = BlendWeights.FourBones;
			_shadowMapSize = 2048;
			QualitySettings.masterTextureLimit = 0;
			Shader.globalMaximumLOD = 601;
			_useVertexColorsBakeData = true;
			_showFlurryAds = true;
			_postEffectsSet = EPostEffectsSet.Simplified;
			_useDynamicShadows = true;
			_useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_FULL;
			_aiBoneWeightQuality = SkinQuality.Bone4;
			_refractiveWater = true;
			_soundsFullVarity = true;
			_ragdollQuality = ERagdollQuality.Full;
			_useDeadBodiesSnapshot = true;
			_upsellEnabled = true;
			_blurReflection = false;
			_dynamicEnvironment = true;
			_blurStaticShadows = true;
			_useNormalMaps = true;
			_decals = true;
			_useLightmaps = true;
			_resolutionScale = 1f;
			_antialiasingEnabled = true;
			_animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityGood;
			break;
		case EQualityCategory.UltraHigh:
		// Invalid shares the UltraHigh preset, so an unrecognised category still gets full
		// settings.
		case EQualityCategory.Invalid:
			QualitySettings.SetQualityLevel(0);
			QualitySettings.blendWeights = BlendWeights.FourBones;
			Shader.globalMaximumLOD = 601;
			QualitySettings.masterTextureLimit = 0;
			_useVertexColorsBakeData = true;
			_shadowMapSize = 2048;
			_showFlurryAds = true;
			_postEffectsSet = EPostEffectsSet.Full;
			_useDynamicShadows = true;
			_useAdditionalParticleEffects = ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_FULL;
			_aiBoneWeightQuality = SkinQuality.Bone4;
			_refractiveWater = true;
			_soundsFullVarity = true;
			_ragdollQuality = ERagdollQuality.Full;
			_useDeadBodiesSnapshot = true;
			_upsellEnabled = true;
			_dynamicEnvironment = true;
			_blurReflection = true;
			_blurStaticShadows = true;
			_useNormalMaps = true;
			_decals = true;
			_useLightmaps = true;
			_resolutionScale = 1f;
			_antialiasingEnabled = true;
			_animationsQuality = ANIMATIONS_QUALITY.AnimationsQualityGood;
			break;
		}
	}
}
