/*
 * Sets up a level's rendering from a lightmap preset and switches how level geometry is shown.
 * Start picks the preset, from the loaded mission when there is one, and Init then creates the
 * shadow textures, pushes fog, light, snow, rim and post-process values into global shader state,
 * and in play mode applies the final view. Each view method sets a MeshCombine visual mode and may
 * bake the static shadow map from the preset's ShadowVolume camera. Update animates light colours
 * every frame, and LateUpdate re-bakes shadows after MeshCombineInvalidateNotification. OnDestroy
 * and LowMemoryWarningNotify free the shadow textures and the dynamic shadow camera.
 */
using System;
using System.Collections;
using Rendering;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// Geometry display modes; ChangeView maps each value to one private view method and then sets the
/// vertex-lighting and lightmap shader keywords.
/// </summary>
public enum EVisualMode
{
    GEOMETRY_VISUAL_MODE_FINAL, //Default mode
    GEOMETRY_VISUAL_MODE_COMBINE,
    GEOMETRY_VISUAL_MODE_COLLISION,
    GEOMETRY_VISUAL_MODE_LIGHTMAP_RESOLUTION,
    GEOMETRY_VISUAL_MODE_SHADOW_ID,
    GEOMETRY_VISUAL_MODE_LIGHTING,
    GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS
}

/// <summary>
/// Awake, Start, Update and the other callbacks also run in the editor, which is why the lifecycle
/// methods branch on Application.isPlaying and Application.isEditor.
/// </summary>
[ExecuteInEditMode]
public class RenderManager : MonoBehaviour
{
    private const string STATIC_SHADOW_MAP_SHADER_NAME = "DD2/ShadowCollector/StaticShadowMap";
    /// <summary>
    /// Passed as the replacement tag to RenderWithShader, so only objects whose shaders carry this
    /// tag are drawn into the static shadow map.
    /// </summary>
    private const string STATIC_SHADOW_MAP_SHADER_TAG = "ShadowCaster";
    /// <summary>
    /// Global shader property names written at the end of RenderStaticShadow: the baked map, the
    /// world-to-shadow-map matrix and the threshold mask.
    /// </summary>
    private const string STATIC_SHADOW_MAP_SAMPLER_NAME = "_StaticShadowMap";
    private const string STATIC_SHADOW_MAP_MATRIX_PARAM_NAME = "_StaticShadowMapMatrix";
    private const string STATIC_SHADOW_MAP_THRESHOLD_TEX_NAME = "_ShadowThreshold";
    private const string STATIC_SHADOW_MAP_BLUR_SHADER_NAME = "DD2/Postprocess/ShadowBlur";
    private const string STATIC_SHADOW_MAP_BLUR_ONLY_ALPHA_SHADER_NAME = "DD2/Postprocess/ShadowBlurOnlyAlpha";

    /// <summary>
    /// Used both to name the created camera object and to look for an existing child, so
    /// InitShadowMap does not add a second dynamic shadow camera.
    /// </summary>
    private const string DYNAMIC_SHADOW_CAMERA_GAMEOBJECT_NAME = "DynamicShadowCamera";

    /// <summary>
    /// Holds the mode most recently applied by ChangeView. Every case sets it after its view method
    /// runs, except collision, which sets it first.
    /// </summary>
    public EVisualMode SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS;

    /// <summary>
    /// Reused every frame by UpdateWaveFlag; only x and y change, and z stays 0.
    /// </summary>
    private Vector3 waveSpeedVector = new Vector3();


    // True if static shadows are rendered since last change of geometry mode
    private bool _staticShadowBaked;
    /// <summary>
    /// Square size taken from the quality settings. RenderStaticShadow uses it to inset the
    /// viewport and to size the blur buffer.
    /// </summary>
    private Vector2 _shadowMapSize;
    /// <summary>
    /// Colour target of the static shadow bake. It stays null when the quality shadow size is 0 or
    /// InitShadowMap was skipped, and it is set back to null by LowMemoryWarningNotify.
    /// </summary>
    private RenderTexture _staticShadowMapTexture;
    /// <summary>
    /// Created only in play mode with dynamic shadows enabled. After each static bake it receives
    /// the shared depth texture and the shadow camera.
    /// </summary>
    private DynamicShadowCamera _dynamicShadowCamera;
    private bool _postProcessSend = false;
    /// <summary>
    /// Elapsed time within each light intensity curve, wrapped back by the time of the curve's last
    /// key.
    /// </summary>
    private float _primaryIntensityLifetime = 0f;
    private float _secondaryIntensityLifetime = 0f;
    /// <summary>
    /// Set by MeshCombineInvalidateNotification and consumed by the next LateUpdate, which re-bakes
    /// static shadows.
    /// </summary>
    private bool _regenerateGhosts = false;


    /// <summary>
    /// Assigned in the inspector, and may be replaced in Start. Almost every method reads
    /// RenderParams from it, and most assume it is non-null once Init has run.
    /// </summary>
    [SerializeField]
    private LightmapPreset _lightmapPreset;

    private Ground _ground;

    /// Depth texture (real depth) for static shadow map rendering and dynamic shadow map rendering
    private RenderTexture _shadowMapDepthTexture;

    //ambient adjustment from the Special Editor (no array needed since we are only changing a single light)
    private float SpecialEditorAmbientAdjustment;

    /// <summary>
    /// Filled only by the view methods that bake vertex lighting; FindNearestPointLight searches
    /// it.
    /// </summary>
    private LightCubemapBaker[] _lightBakers;

    #region Properties

    /// <summary>
    /// Set only in play-mode Awake and cleared in OnDestroy, so Instance and Exists report
    /// null/false in edit mode even when a component is present.
    /// </summary>
    private static RenderManager _instance = null;

    public bool StaticShadowBaked
    {
        get { return _staticShadowBaked; }
    }

    public bool VertexLightingIsActive
    {
        get
        {
            return _lightmapPreset != null && _lightmapPreset.RenderParams.VertexLightingModel;
        }
    }

    public Vector3 LightDirection
    {
        // Forward axis of the preset's transform; UpdateGraphics sends the negated vector to
        // shaders as _LightDirection.
        get { return _lightmapPreset != null ? _lightmapPreset.transform.forward : Vector3.zero; }
    }

    public DD2RenderSettings CurrentLightPreset
    {
        get
        {
            return (_lightmapPreset != null ? _lightmapPreset.RenderParams : null);
        }
    }
    #endregion

    /// <summary>
    /// Returns null when no CameraRoot singleton exists, so callers must handle a missing camera.
    /// </summary>
    public static Camera GetMainCamera()
    {
        if (SingletonMonoBehaviour<CameraRoot>.Exists)
            return CameraRoot.UnityCamera;
        return null;
    }

    /// <summary>
    /// AddComponent runs Awake straight away, so in play mode the new component either becomes the
    /// instance or throws if another RenderManager already holds it.
    /// </summary>
    public static RenderManager CreateRenderManager()
    {
        var rObj = new GameObject("RenderManager")
        {
            transform =
            {
                position = Vector3.zero,
                rotation = Quaternion.identity
            }
        };

        var rMan = rObj.AddComponent<RenderManager>();
        return rMan;
    }

    public static RenderManager Instance { get { return _instance; } }

    public static bool Exists { get { return Instance != null; } }

    //----------------------------------------------------------------------------
    // Standard Unity methods
    //----------------------------------------------------------------------------

    private void Awake()
    {
        // Singleton registration in play mode only: a second RenderManager throws instead of
        // replacing the first, while re-running Awake on the same object is allowed.
        if (Application.isPlaying)
        {
            if (_instance == null)
                _instance = this;
            else if (_instance != this)
                throw new InvalidOperationException("Cannot have two instances of a RenderManager");
            GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
        }
        // In the editor, every ProceduralSkybox object is removed on both creation and
        // destruction; in play mode FinalView creates a fresh skybox later.
        if (Application.isEditor)
        {
            DestroyAllSkyboxes();
        }      
    }

    private void OnDestroy()
    {
        _instance = null;
        if (Application.isEditor)
        {
            DestroyAllSkyboxes();
        }
        if (Application.isPlaying)
            GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
       
       
        // Release frees the GPU memory first, then DestroyImmediate removes the object.
        // DestroyImmediate works in edit mode, where Destroy is not allowed, and the
        // HideAndDontSave textures are not cleaned up by scene unloads.
        if (null != _staticShadowMapTexture)
        {
            if (_staticShadowMapTexture.IsCreated())
                _staticShadowMapTexture.Release();
            DestroyImmediate(_staticShadowMapTexture);
            _staticShadowMapTexture = null;
        }
        if (null != _shadowMapDepthTexture)
        {
            if (_shadowMapDepthTexture.IsCreated())
                _shadowMapDepthTexture.Release();
            DestroyImmediate(_shadowMapDepthTexture);
            _shadowMapDepthTexture = null;
        }
        if (null != _dynamicShadowCamera)
        {
            LevelBuilderUtility.DestroySafe(_dynamicShadowCamera.gameObject);
            _dynamicShadowCamera = null;
        }
    }

    /// <summary>
    /// Runs as a coroutine: it picks the preset, initialises or destroys this object, and finishes
    /// only after MeshCombine.WaitForMeshCombine completes.
    /// </summary>
    IEnumerator Start()
    {
        LightmapPreset[] lightmapPresets = (LightmapPreset[])FindObjectsOfType(typeof(LightmapPreset));

        //try to use the lightmap preset defined in the mission name.
        if (SingletonMonoBehaviour<LevelRoot>.Exists
            && SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData != null
            && !SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.MissionName.ToLower().Contains("default"))
        {
            string lightmapPresetName = SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.LightmapPreset;
            //make sure we can actually find the lightmap preset we are looking for by checking the array.
            if (lightmapPresets != null && lightmapPresets.Length > 0)
            {
                bool isFoundLightmapPreset = false;

                //search for the lightmap preset we are looking for.
                foreach (LightmapPreset lightmapPreset in lightmapPresets)
                {
                    if (lightmapPreset.gameObject.name == lightmapPresetName)
                    {
                        isFoundLightmapPreset = true;
                        _lightmapPreset = lightmapPreset;
                    }

                }

                //if we failed to find the lightmap preset we are looking for, use the first preset in the array.
                if (!isFoundLightmapPreset)
                {
                    // Falls back to whichever preset FindObjectsOfType returned first.
                    _lightmapPreset = lightmapPresets[0];
                }
            }
        }
        else if (_lightmapPreset == null && lightmapPresets.Length > 0)
        {
            //if all else fails, use the first preset in the array.
            _lightmapPreset = lightmapPresets[0];
        }

        if (_lightmapPreset)
        {
            Init();
        }
        else
        {
            // Without any preset there is nothing to render with, so the whole RenderManager
            // GameObject is removed.
            LevelBuilderUtility.DestroySafe(this.gameObject);
        }

        yield return StartCoroutine(MeshCombine.WaitForMeshCombine());
    }

    private void Init()
    {
        // Shadow textures are created for non-vertex-lit presets, and always in the editor, so
        // views switched there can still bake static shadows.
        if (!_lightmapPreset.RenderParams.VertexLightingModel || Application.isEditor)
        {
            InitShadowMap();
        }

        RenderSettings.ambientLight = _lightmapPreset.RenderParams.GetAmbientColor();
        // Unity's built-in fog is switched off; fog values reach shaders as globals in
        // UpdateGraphics instead.
        RenderSettings.fog = false;

        //Send changes to shaders
        if (_lightmapPreset.RenderParams)
        {
            // Shadow textures already exist here, and this runs before ChangeView so that the bake
            // in the final view has its targets ready.
            UpdateGraphics();
        }
      
        _postProcessSend = false;

        if (Application.isPlaying)
        {
            // The final view combines meshes, bakes static shadows and creates the skybox. In the
            // editor the view is left until ChangeView is called.
            ChangeView(EVisualMode.GEOMETRY_VISUAL_MODE_FINAL);

            //delete night lamp object, if this level doesn't use vertex lighting
            if (!VertexLightingIsActive)
            {
                // Night lamp objects are destroyed outright when the preset does not use vertex
                // lighting.
                NightLampSwitcher[] lamps = FindObjectsOfType<NightLampSwitcher>();
                for (int i = 0; i < lamps.Length; i++)
                {
                    LevelBuilderUtility.DestroySafe(lamps[i].gameObject);
                }
            }

            // Runs after the final view has set the shader keywords and the combined geometry.
            ShaderWarmUp.WarmUpSceneShaders();
        }

        //instantiate weather effects
        if (Application.isPlaying && _lightmapPreset.RenderParams.WeatherPS != null && NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)
        {
            Instantiate(_lightmapPreset.RenderParams.WeatherPS);
        }
    }

    private Transform GetLevelShadowTransform()
    {
        if (_lightmapPreset)
        {
            // The ShadowVolume child's Camera supplies the view and projection for the static
            // shadow bake.
            Transform t = Utils.FindTransformRecursive(_lightmapPreset.transform, "ShadowVolume");
            return t;
        }
        return null;
    }

    private bool BakeLevelShadows()
    {
        Transform levelShadow = GetLevelShadowTransform();
        if (levelShadow)
        {
            RenderStaticShadow(levelShadow.camera);
            // Records that a bake ran for the current view; it is set even when RenderStaticShadow
            // returned early because of vertex lighting or a missing texture.
            _staticShadowBaked = true;
            return true;
        }

        // Returns false when there is no preset or no ShadowVolume child; _staticShadowBaked is
        // left unchanged.
        return false;
    }

    private void LateUpdate()
    {
        if (_regenerateGhosts)
        {
            // The flag is cleared before baking, so however many notifications arrived, the frame
            // does one re-bake.
            _regenerateGhosts = false;
            BakeLevelShadows();
        }
    }

    private void UpdateWaveFlag()
    {
        // The angle advances 5 radians per second: at t = 0 the vector is (0, 1), and one full
        // cycle takes 2π/5 ≈ 1.26 s.
        waveSpeedVector.x = Mathf.Sin(5f * Time.timeSinceLevelLoad);
        waveSpeedVector.y = Mathf.Cos(5f * Time.timeSinceLevelLoad);
        Shader.SetGlobalVector("_SinCosWaveSpeed", waveSpeedVector);
    }

    private void Update()
    {

        // Because of ExecuteInEditMode this also animates in the editor; without a preset the
        // globals keep their last values.
        if (_lightmapPreset != null)
        {
            UpdateWaveFlag();
            UpdateIntensityAnimation();
        }
        
    }

    /// <summary>
    /// Shaders' parameters has to be to set. It could be done only once.
    /// </summary>
    private void UpdateGraphics()
    {
        // Fog density travels in the alpha channel of fogColor, and only its rgb is sent as
        // _FogColor (w is 0 once widened to a Vector4).
        Shader.SetGlobalFloat("_FogDensity", _lightmapPreset.RenderParams.fogColor.a);
        Shader.SetGlobalVector("_FogColor", new Vector3(
        _lightmapPreset.RenderParams.fogColor.r,
        _lightmapPreset.RenderParams.fogColor.g,
        _lightmapPreset.RenderParams.fogColor.b));

        Shader.SetGlobalFloat("_FogDistance", _lightmapPreset.RenderParams.fogEndDistance);

        //Primary light direction
        Shader.SetGlobalVector("_LightDirection", -_lightmapPreset.transform.forward);

        //CounterLight direction
        Shader.SetGlobalVector("_LightDirectionCounter", _lightmapPreset.GetCounterLightDirection());

        if (_lightmapPreset != null)
        {
            var ambientColor = _lightmapPreset.RenderParams.GetAmbientColor();
           
                Shader.SetGlobalVector("_AmbientColor", ambientColor);
        }

        // With a separate character ambient, alpha carries the character's light amount in shadow.
        // Otherwise the level ambient is reused with alpha fixed at 1.
        if (_lightmapPreset.RenderParams.SeparateAmbientForCharacter)
        {
            Color charAmbientColor = _lightmapPreset.RenderParams.GetCharacterAmbientColor();
            charAmbientColor.a = _lightmapPreset.RenderParams.GetCharacterLightAmountInShadow();
            Shader.SetGlobalColor("_CharacterAmbientColor", charAmbientColor);
        }
        else
        {
            var ambientColor = _lightmapPreset.RenderParams.GetAmbientColor();
            Color charAmbientColor = ambientColor;
            charAmbientColor.a = 1.0f;
            Shader.SetGlobalColor("_CharacterAmbientColor", charAmbientColor);
        }


        Shader.SetGlobalColor("_ParticlesLightingMultiplicator",
                    _lightmapPreset.RenderParams.particlesLightingMultiplicator);

        Shader.SetGlobalVector("_LightingMultiplying", new Vector4(1.0f, 1.0f, 1.0f, 2.0f));

        Shader.SetGlobalVector("_ShadowColor",
                _lightmapPreset.RenderParams.ShadowColor * _lightmapPreset.RenderParams.ShadowIntensity);

        Shader.SetGlobalVector("_CharacterShadowColor",
                _lightmapPreset.RenderParams.CharacterShadowColor * _lightmapPreset.RenderParams.CharacterShadowIntensity);

        Shader.SetGlobalFloat("_PrimarySnowIntensity", _lightmapPreset.RenderParams.PrimarySnowIntensity);
        Shader.SetGlobalFloat("_SecondarySnowIntensity", _lightmapPreset.RenderParams.SecondarySnowIntensity);

        Shader.SetGlobalColor("_RimColorInShadow", _lightmapPreset.RenderParams.RimLightColorInShadow);
        Shader.SetGlobalColor("_RimColorInLight", _lightmapPreset.RenderParams.RimLightColorInLight);

        Shader.SetGlobalFloat("_RimScale", _lightmapPreset.RenderParams.RimScale);

        bool snowOn = true;

        // Exactly one of SNOW_ON and SNOW_OFF ends up enabled. snowOn is fixed at true, so the
        // preset's UseSnow decides.
        if (_lightmapPreset && _lightmapPreset.RenderParams.UseSnow && snowOn)
        {
            Shader.EnableKeyword("SNOW_ON");
            Shader.DisableKeyword("SNOW_OFF");
        }
        else
        {
            Shader.EnableKeyword("SNOW_OFF");
            Shader.DisableKeyword("SNOW_ON");
        }

        // _SnowTex is written only when snow is on and a texture exists; otherwise the previous
        // global texture stays bound.
        if (_lightmapPreset.RenderParams.UseSnow && _lightmapPreset.RenderParams.SnowTex != null && snowOn)
        {
            Shader.SetGlobalTexture("_SnowTex", _lightmapPreset.RenderParams.SnowTex);
        }

        // The post-process settings are copied last, after all shader globals.
        TransposePostEffects();
    }

    /// <summary>
    /// For each curve with more than two keys, this advances and wraps the time, evaluates the
    /// intensity, and finds the lowest and highest key values. Intensity normalised between those
    /// picks a colour between base and bright, which is then scaled by 2, the bright intensity and
    /// the raw intensity. Example: key values 0.5, 1.0, 0.8 and an evaluated 0.75 give a blend of
    /// 0.5, so the colour = Lerp(base, bright, 0.5) × 2 × intensity × 0.75.
    /// </summary>
    private void UpdateIntensityAnimation()
    {
        float pct = 1f;
        float pct2 = 1f;

        float minMaxDif = 1f;
        float minMaxDif2 = 1f;

        float minMax = 1f;
        float minMax2 = 1f;

        float maxMax = 1f;
        float maxMax2 = 1f;

        if (_lightmapPreset.RenderParams.LightIntensityAnimation.length > 2)
        {
            _primaryIntensityLifetime = _primaryIntensityLifetime + Time.deltaTime;
            float lastKeyTime = _lightmapPreset.RenderParams.LightIntensityAnimation.keys[_lightmapPreset.RenderParams.LightIntensityAnimation.length - 1].time;
            // A single subtraction wraps the time: with the last key at 4 s, a lifetime of 4.1
            // becomes 0.1.
            if (_primaryIntensityLifetime > lastKeyTime)
            {
                _primaryIntensityLifetime = _primaryIntensityLifetime - lastKeyTime;
            }

            pct = _lightmapPreset.RenderParams.LightIntensityAnimation.Evaluate(_primaryIntensityLifetime);
            for (int i = 0; i < _lightmapPreset.RenderParams.LightIntensityAnimation.length; i++)
            {
                // The i == 0 test seeds both extremes with the first key's value, so the initial 1
                // never takes part. Only key values are scanned, not the curve's peaks between
                // keys.
                if (minMax > _lightmapPreset.RenderParams.LightIntensityAnimation.keys[i].value || i == 0)
                {
                    minMax = _lightmapPreset.RenderParams.LightIntensityAnimation.keys[i].value;
                }
                if (maxMax < _lightmapPreset.RenderParams.LightIntensityAnimation.keys[i].value || i == 0)
                {
                    maxMax = _lightmapPreset.RenderParams.LightIntensityAnimation.keys[i].value;
                }
            }
        }

        if (_lightmapPreset.RenderParams.CounterLightIntensityAnimation.length > 2)
        {
            _secondaryIntensityLifetime = _secondaryIntensityLifetime + Time.deltaTime;
            float secondaryLastKeyTime = _lightmapPreset.RenderParams.CounterLightIntensityAnimation.keys[_lightmapPreset.RenderParams.CounterLightIntensityAnimation.length - 1].time;
            if (_secondaryIntensityLifetime > secondaryLastKeyTime)
            {
                _secondaryIntensityLifetime = _secondaryIntensityLifetime - secondaryLastKeyTime;
            }

            pct2 = _lightmapPreset.RenderParams.CounterLightIntensityAnimation.Evaluate(_secondaryIntensityLifetime);
            for (int i = 0; i < _lightmapPreset.RenderParams.CounterLightIntensityAnimation.length; i++)
            {
                if (minMax2 > _lightmapPreset.RenderParams.CounterLightIntensityAnimation.keys[i].value || i == 0)
                {
                    minMax2 = _lightmapPreset.RenderParams.CounterLightIntensityAnimation.keys[i].value;
                }
                if (maxMax2 < _lightmapPreset.RenderParams.CounterLightIntensityAnimation.keys[i].value || i == 0)
                {
                    maxMax2 = _lightmapPreset.RenderParams.CounterLightIntensityAnimation.keys[i].value;
                }
            }
        }

        // When the extremes are equal, as with curves of two or fewer keys where both stay 1, the
        // blend falls back to maxMax, giving 1: the full bright colour at intensity 1.
        minMaxDif = maxMax;
        if (!Mathf.Approximately(maxMax, minMax))
            minMaxDif = (pct - minMax) / (maxMax - minMax);

        minMaxDif2 = maxMax2;
        if (!Mathf.Approximately(maxMax2, minMax2))
            minMaxDif2 = (pct2 - minMax2) / (maxMax2 - minMax2); 

        // Color.Lerp clamps its factor to 0..1, so an evaluated value outside the key range still
        // selects base or bright.
        Color lightColorVal = Color.Lerp(_lightmapPreset.RenderParams.LightColor, _lightmapPreset.RenderParams.GetBrightLightColor(), minMaxDif);
        Color counterlightColorVal = Color.Lerp(_lightmapPreset.RenderParams.CounterLightColor, _lightmapPreset.RenderParams.GetCounterBrightLightColor(), minMaxDif2);

        Color LightColor = lightColorVal * 2.0f * _lightmapPreset.RenderParams.GetBrightLightIntensity() * pct;
        Color CounterLightColor = counterlightColorVal * 2.0f * _lightmapPreset.RenderParams.GetCounterBrightLightIntensity() * pct2;

        Shader.SetGlobalColor("_LightColor", LightColor);

        Shader.SetGlobalColor("_LightColorCounter", CounterLightColor);

        // The light colour is scaled by how steeply the light points down, then ambient is added.
        // A forward y of -0.5 gives half the light colour; an upward-pointing light subtracts.
        Shader.SetGlobalColor("_GroundLightColor", LightColor * -_lightmapPreset.transform.forward.y + _lightmapPreset.RenderParams.GetAmbientColor());
    }


    /// <summary>
    /// Initialisation of shadowmaps.
    /// Shadows are disabled by default.
    /// </summary>
    private void InitShadowMap()
    {
        // A quality shadow size of 0 leaves both textures null, and RenderStaticShadow then
        // returns without baking.
        _shadowMapSize = Vector2.one * NormandyQualityRenderSettings.ShadowMapSize;

        if ((int)_shadowMapSize.x == 0 || (int)_shadowMapSize.y == 0)
        {
            return;
        }

        // Colour-only target with no depth. Clamp keeps lookups past the map edge on the edge
        // texels instead of wrapping to the far side.
        _staticShadowMapTexture = new RenderTexture((int)_shadowMapSize.x, (int)_shadowMapSize.y, 0, RenderTextureFormat.ARGB32);
        _staticShadowMapTexture.filterMode = FilterMode.Bilinear;
        _staticShadowMapTexture.wrapMode = TextureWrapMode.Clamp;

        // HideAndDontSave keeps the texture out of the hierarchy and out of saved scenes, so
        // OnDestroy or LowMemoryWarningNotify must destroy it explicitly.
        _staticShadowMapTexture.hideFlags = HideFlags.HideAndDontSave;
        _staticShadowMapTexture.name = "StaticShadowMap";

        _staticShadowBaked = false;

        // A 16-bit depth target shared by the static bake and, through Init, by the dynamic shadow
        // camera.
        _shadowMapDepthTexture = new RenderTexture((int)_shadowMapSize.x, (int)_shadowMapSize.y, 16, RenderTextureFormat.Depth);
        

        // The child-name lookup prevents a second camera if this runs again on the same object.
        if (NormandyQualityRenderSettings.UseDynamicShadows && Application.isPlaying && this.transform.FindChild(DYNAMIC_SHADOW_CAMERA_GAMEOBJECT_NAME) == null)
        {
            GameObject dynamicShadowCameraObj = new GameObject(DYNAMIC_SHADOW_CAMERA_GAMEOBJECT_NAME, typeof(Camera));
            _dynamicShadowCamera = dynamicShadowCameraObj.AddComponent<DynamicShadowCamera>();
            _dynamicShadowCamera.gameObject.hideFlags = HideFlags.HideAndDontSave;

            Util.AddChild(this.transform, _dynamicShadowCamera.transform);
        }
    }

    /// <summary>
    /// Frees the same resources as OnDestroy. Afterwards RenderStaticShadow returns early, and in
    /// this class only Init, through InitShadowMap, creates them again.
    /// </summary>
    public void LowMemoryWarningNotify()
    {
        if (null != _staticShadowMapTexture)
        {
            if (_staticShadowMapTexture.IsCreated())
                _staticShadowMapTexture.Release();
            DestroyImmediate(_staticShadowMapTexture);
            _staticShadowMapTexture = null;
        }
        if (null != _shadowMapDepthTexture)
        {
            if (_shadowMapDepthTexture.IsCreated())
                _shadowMapDepthTexture.Release();
            DestroyImmediate(_shadowMapDepthTexture);
            _shadowMapDepthTexture = null;
        }
        if (null != _dynamicShadowCamera)
        {
            LevelBuilderUtility.DestroySafe(_dynamicShadowCamera.gameObject);
            _dynamicShadowCamera = null;
        }
    }

    /// <summary>
    /// Stores the special editor ambient adjustment and updates the shader parameters.
    /// </summary>
    /// <param name="ambientAdjustment"></param>
    public void UpdateSpecialEditorAmbientAdjustment(float ambientAdjustment)
    {
        // The value is stored, then UpdateGraphics re-sends every global shader parameter from the
        // preset.
        SpecialEditorAmbientAdjustment = ambientAdjustment;

        UpdateGraphics();
    }



    /// <summary>
    /// Linear search by squared distance, which keeps the same ordering as real distance without a
    /// square root. The first non-null baker seeds the minimum, null entries are skipped, and the
    /// result is null when no view has filled _lightBakers.
    /// </summary>
    public Light FindNearestPointLight(Vector3 position)
    {
        float minDist = 0;
        Light pnt = null;

        if (_lightBakers != null)
        {
            for (int i = 0; i < _lightBakers.Length; i++)
            {
                if (_lightBakers[i] != null)
                {
                    float sqrDist = (position - _lightBakers[i].transform.position).sqrMagnitude;
                    if (pnt == null || sqrDist < minDist)
                    {
                        minDist = sqrDist;
                        pnt = _lightBakers[i].light;
                    }
                }
            }
        }

        return pnt;
    }

    public void RenderStaticShadow(Camera shadowCamera)
    {
        // Vertex-lit presets and missing textures (shadow size 0 or after a low-memory release)
        // skip the bake and leave the shader globals unchanged.
        if (_lightmapPreset.RenderParams.VertexLightingModel || null == _staticShadowMapTexture)
            return;

        // Insets the viewport by two texels on each side. For a 1024 map the texel size is 2/1024
        // ≈ 0.00195, and the rect spans 0.00195 to 0.99805, so a two-pixel border is left
        // unrendered around the map.
        Vector2 normalizedTexelSize = new Vector2(2.0f / _shadowMapSize.x, 2.0f / _shadowMapSize.y);
        Vector2 normalizedShadowMapSize = new Vector2(1.0f - 2.0f * normalizedTexelSize.x, 1.0f - 2.0f * normalizedTexelSize.y);
        Shader shadowShader = Shader.Find(STATIC_SHADOW_MAP_SHADER_NAME);
        shadowCamera.rect = new Rect(normalizedTexelSize.x, normalizedTexelSize.y, normalizedShadowMapSize.x, normalizedShadowMapSize.y);
        shadowCamera.aspect = _lightmapPreset.RenderParams.ShadowVolumeAspect;
        // Only objects on the StaticGeometry layer are drawn into the static shadow map.
        shadowCamera.cullingMask = 1 << LayerMask.NameToLayer("StaticGeometry");

        // Render static shadows.
        bool enableShadowBlur = true;
            // Blurring needs the quality option, at least one iteration and the preset's
            // StaticShadowBlurID flag; otherwise the camera renders straight into the static map.
            enableShadowBlur = NormandyQualityRenderSettings.BlurStaticShadows && _lightmapPreset.RenderParams.StaticShadowBlurIterations > 0 && _lightmapPreset.RenderParams.StaticShadowBlurID;
        if (!enableShadowBlur)
        {
            shadowCamera.SetTargetBuffers(_staticShadowMapTexture.colorBuffer,
                _shadowMapDepthTexture.depthBuffer);
            shadowCamera.RenderWithShader(shadowShader, STATIC_SHADOW_MAP_SHADER_TAG);
        }
        else
        {
            // Temporary buffer for ping-pong blurring. Each iteration blurs horizontally from temp
            // into the map and vertically back into temp, so two iterations make four blits, and
            // the result always ends in temp.
            RenderTexture tmpRT = new RenderTexture((int)_shadowMapSize.x, (int)_shadowMapSize.y, 0, RenderTextureFormat.ARGB32);
            shadowCamera.SetTargetBuffers(tmpRT.colorBuffer, _shadowMapDepthTexture.depthBuffer);
            shadowCamera.RenderWithShader(shadowShader, STATIC_SHADOW_MAP_SHADER_TAG);

            if (_lightmapPreset.RenderParams.StaticShadowBlurIterations > 0)
            {
                // Blur static shadows to remove alliasing
                Material shadowBlurShader = new Material(Shader.Find(STATIC_SHADOW_MAP_BLUR_SHADER_NAME));
                for (int i = 0; i < _lightmapPreset.RenderParams.StaticShadowBlurIterations; i++)
                {
                    // Blur Horizontally
                    shadowBlurShader.SetVector("offsets", new Vector4(_lightmapPreset.RenderParams.StaticShadowBlurStrength, 0, 0, 0));
                    Graphics.Blit(tmpRT, _staticShadowMapTexture, shadowBlurShader);

                    // Blur Vertically
                    shadowBlurShader.SetVector("offsets", new Vector4(0, _lightmapPreset.RenderParams.StaticShadowBlurStrength, 0, 0));
                    Graphics.Blit(_staticShadowMapTexture, tmpRT, shadowBlurShader);
                }
            }

            // Copy tmp render result
            Graphics.Blit(tmpRT, _staticShadowMapTexture);

            // The temporary buffer is released and destroyed within every bake, so none persists
            // between bakes.
            tmpRT.Release();
            DestroyImmediate(tmpRT);
            tmpRT = null;
        }

        if (_dynamicShadowCamera)
        {
            // The dynamic shadow camera is handed the shared depth texture and the static camera
            // after each bake.
            _dynamicShadowCamera.Init(_shadowMapDepthTexture, shadowCamera);
           
        }
        

        Matrix4x4 scaleMatrix = CalculateScaleMatrix(normalizedShadowMapSize, normalizedTexelSize, shadowCamera);
        Shader.SetGlobalTexture(STATIC_SHADOW_MAP_SAMPLER_NAME, _staticShadowMapTexture);
        // The combined matrix maps world positions to shadow-map texture space: world to camera,
        // then the projection, then the inset scale from CalculateScaleMatrix.
        Shader.SetGlobalMatrix(STATIC_SHADOW_MAP_MATRIX_PARAM_NAME, scaleMatrix * shadowCamera.worldToCameraMatrix);

        Shader.SetGlobalTexture(STATIC_SHADOW_MAP_THRESHOLD_TEX_NAME, _lightmapPreset.RenderParams.ShadowThresholdMask);
    }

    /// <summary>
    /// Maps clip space -1..1 to the inset texture rect: u = n·x + n + t, where n is half the inset
    /// size and t the texel offset. For 1024, x = -1 gives 0.00195 and x = +1 gives 0.99805,
    /// matching the viewport rect; depth maps to 0.5·z + 0.5.
    /// </summary>
    private Matrix4x4 CalculateScaleMatrix(Vector2 normalizedShadowMapSize, Vector2 normalizedTexelSize, Camera shadowCamera)
    {
        Vector2 n = normalizedShadowMapSize * 0.5f;
        Matrix4x4 m = new Matrix4x4();
        m[0, 0] = n.x;
        m[1, 1] = n.y;
        m[2, 2] = 0.5f;
        m.SetColumn(3, new Vector4(n.x + normalizedTexelSize.x, n.y + normalizedTexelSize.y, 0.5f, 1));

        return m * shadowCamera.projectionMatrix;
    }

    /// <summary>
    /// Copies the preset's grading, bloom and sun-shaft values into the default post-process
    /// configuration. It returns silently without a CameraRoot or post-process component, and each
    /// settings component missing from the configuration is skipped.
    /// </summary>
    private void TransposePostEffects()
    {
        PostProcessConfiguration postProcessConfig = null;
        if (SingletonMonoBehaviour<CameraRoot>.Exists && CameraRoot.PostProcess)
            postProcessConfig = CameraRoot.PostProcess.defaultConfiguration;
        else
            return;

        {
            ColorCorrectionPostEffectSettings colorProcessSettings = postProcessConfig.GetComponent<ColorCorrectionPostEffectSettings>();
            if (colorProcessSettings != null)
            {
                colorProcessSettings.brightness = _lightmapPreset.RenderParams.Brightness;
                colorProcessSettings.contrast = _lightmapPreset.RenderParams.Contrast;
                colorProcessSettings.gamma = _lightmapPreset.RenderParams.Gamma;
                colorProcessSettings.red = _lightmapPreset.RenderParams.RedCCCurve;
                colorProcessSettings.green = _lightmapPreset.RenderParams.GreenCCCurve;
                colorProcessSettings.blue = _lightmapPreset.RenderParams.BlurCCCurve;
                // The ramp rebuild is called only after all six colour values have been assigned.
                colorProcessSettings.UpdateColorCorrectionRamp();
            }

            BloomSunShaftPostEffectSettings bloomSunShaft = postProcessConfig.GetComponent<BloomSunShaftPostEffectSettings>();
            if (bloomSunShaft != null)
            {
                bloomSunShaft.intensity = _lightmapPreset.RenderParams.BloomIntensity;
                bloomSunShaft.saturation = _lightmapPreset.RenderParams.BloomSaturation;
                bloomSunShaft.blackThreshold = _lightmapPreset.RenderParams.BloomBlackThreshold;
                bloomSunShaft.blurSpread = _lightmapPreset.RenderParams.BloomBlurSpread;

                bloomSunShaft.GlareIntensity = _lightmapPreset.RenderParams.BloomGlareIntensity;
                bloomSunShaft.GlareTexture = _lightmapPreset.RenderParams.BloomGlareTexture;
                bloomSunShaft.UseDirtyGlare = _lightmapPreset.RenderParams.UseDirtyGlare;

                bloomSunShaft.SunColor = _lightmapPreset.RenderParams.SunShaftColor;
                bloomSunShaft.SunIntensity = _lightmapPreset.RenderParams.SunShaftIntensity;
                bloomSunShaft.SunPosition = _lightmapPreset.RenderParams.SunPosition;
                bloomSunShaft.SunShaftBlurRadius = _lightmapPreset.RenderParams.SunShaftBlurRadius;
                bloomSunShaft.SunShaftMaxRadius = _lightmapPreset.RenderParams.SunShaftMaxRadius;
                bloomSunShaft.SunShaftRaysThreshold = _lightmapPreset.RenderParams.SunShaftRaysThreshold;
                bloomSunShaft.SunShaftTresholdRamp = _lightmapPreset.RenderParams.SunShaftThresholdRamp;
            }
        }
    }

   

    /// <summary>
    /// Removes every ProceduralSkybox in the scene, including those made by CreateSkybox, which
    /// tags its copies with that component.
    /// </summary>
    private void DestroyAllSkyboxes()
    {
        ProceduralSkybox[] objs = (ProceduralSkybox[])FindObjectsOfType(typeof(ProceduralSkybox));
        if (objs != null && objs.Length > 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                LevelBuilderUtility.DestroySafe(objs[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Instantiates the preset's skybox prefab and swaps in its material when the prefab has a
    /// MeshRenderer. The added ProceduralSkybox component is what DestroyAllSkyboxes looks for.
    /// </summary>
    private void CreateSkybox()
    {
        if (_lightmapPreset)
        {
            GameObject go = Instantiate(_lightmapPreset.RenderParams.proceduralSkybox) as GameObject;
            MeshRenderer mesh = go.renderer as MeshRenderer;
            if (mesh)
            {
                mesh.sharedMaterial = _lightmapPreset.RenderParams.proceduralSkyboxMaterial;
            }
            go.AddComponent<ProceduralSkybox>();
        }
    }

    /// <summary>
    /// Reads the preset without a null check, so it relies on Init having found one. For vertex-lit
    /// presets, the cubemap bakers run while geometry is in combine mode without vertex lighting;
    /// the final mode is applied only afterwards, followed by the shadow bake.
    /// </summary>
    private void FinalView()
    {
        LevelBuilderUtility.ProcessTaggingObjectsPlayMode();

        if (_lightmapPreset.RenderParams.VertexLightingModel)
        {
            MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE, false, _lightmapPreset.RenderParams.UseLightmap);
            _lightBakers = FindObjectsOfType<LightCubemapBaker>() as LightCubemapBaker[];
            for (int i = 0; i < _lightBakers.Length; i++)
            {
                _lightBakers[i].Bake(_lightmapPreset);
            }
        }

        MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_FINAL, _lightmapPreset.RenderParams.VertexLightingModel, _lightmapPreset.RenderParams.UseLightmap);

        BakeLevelShadows();


        if (Application.isPlaying)
        {
            // Create Skybox in play mode only (performance issue in editor mode)
            CreateSkybox();
        }
    }

    /// <summary>
    /// Several invalidations within one frame cost a single shadow re-bake in LateUpdate.
    /// </summary>
    public void MeshCombineInvalidateNotification()
    {
        _regenerateGhosts = true;
    }

    /// <summary>
    /// Follows the same bake sequence as FinalView, but also generates shadow IDs, uses combine
    /// mode and hides the design view.
    /// </summary>
    private void CombineView()
    {
        if (_lightmapPreset)
        {
            if (_lightmapPreset.RenderParams.VertexLightingModel)
            {
                MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE, false, _lightmapPreset.RenderParams.UseLightmap);
                _lightBakers = FindObjectsOfType<LightCubemapBaker>() as LightCubemapBaker[];
                for (int i = 0; i < _lightBakers.Length; i++)
                {
                    _lightBakers[i].Bake(_lightmapPreset);
                }
            }

            LevelBuilderUtility.GenerateShadowIDs(false);

            MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE, _lightmapPreset.RenderParams.VertexLightingModel, _lightmapPreset.RenderParams.UseLightmap);

            BakeLevelShadows();

            LevelBuilderUtility.HideDesignView();
        }
    }

    /// <summary>
    /// No shadow bake in this mode, so the baked flag is cleared.
    /// </summary>
    private void SeparateView()
    {
        if (_lightmapPreset)
        {
            MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS, false, _lightmapPreset.RenderParams.UseLightmap);
            _staticShadowBaked = false;
            LevelBuilderUtility.HideDesignView();
        }
    }

    private void ShadowIDView()
    {
        if (_lightmapPreset)
        {
            MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_SHADOW_ID, _lightmapPreset.RenderParams.VertexLightingModel, _lightmapPreset.RenderParams.UseLightmap);
            LevelBuilderUtility.GenerateShadowIDs(false);
            LevelBuilderUtility.HideDesignView();
        }
    }

    private void LightingView()
    {
        if (_lightmapPreset)
        {
            if (_lightmapPreset.RenderParams.VertexLightingModel)
            {
                MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE, false, _lightmapPreset.RenderParams.UseLightmap);
                _lightBakers = FindObjectsOfType<LightCubemapBaker>() as LightCubemapBaker[];
                for (int i = 0; i < _lightBakers.Length; i++)
                {
                    _lightBakers[i].Bake(_lightmapPreset);
                }
            }

            LevelBuilderUtility.GenerateShadowIDs(false);

            MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTING, _lightmapPreset.RenderParams.VertexLightingModel, _lightmapPreset.RenderParams.UseLightmap);

            BakeLevelShadows();

            LevelBuilderUtility.HideDesignView();
        }
    }

    /// <summary>
    /// Like LightmapResolutionView, this reads the preset without a null check and clears the baked
    /// flag instead of baking.
    /// </summary>
    private void CollisionView()
    {
        MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_COLLISION, false, _lightmapPreset.RenderParams.UseLightmap);
        _staticShadowBaked = false;
        LevelBuilderUtility.HideDesignView();
    }

    private void LightmapResolutionView()
    {
        MeshCombine.SetVisualMode(EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTMAP_RESOLUTION, false, _lightmapPreset.RenderParams.UseLightmap);
        _staticShadowBaked = false;
        LevelBuilderUtility.HideDesignView();
    }

  
    //------------------------
    //PUBLIC
    //------------------------
    // This is the main change of the view mode method.
    // It sets the proper visual mode then does a lot of stuff to make sure the lighting shows up properly.
    public void ChangeView(EVisualMode visualMode)
    {
        // An unmatched value runs no view method but still updates the keyword pairs below.
        switch (visualMode)
        {
            case EVisualMode.GEOMETRY_VISUAL_MODE_COLLISION:
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_COLLISION;
                CollisionView();
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE:
                // The combine view rebuilds the skybox in the editor as well, whereas FinalView
                // creates one only in play mode.
                DestroyAllSkyboxes();
                CreateSkybox();
                CombineView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_COMBINE;
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTMAP_RESOLUTION:
                LightmapResolutionView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTMAP_RESOLUTION;
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_FINAL:
                FinalView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_FINAL;
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_SHADOW_ID:
                ShadowIDView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_SHADOW_ID;
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTING:
                LightingView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_LIGHTING;
                break;
            case EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS:
                // The separate-objects view removes skyboxes and creates none.
                DestroyAllSkyboxes();
                SeparateView();
                SelectedMode = EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS;
                break;
        }

        // Vertex lighting is shown in every mode except separate objects, and only when the preset
        // uses it; one keyword of the pair is always on.
        if (_lightmapPreset && _lightmapPreset.RenderParams.VertexLightingModel && visualMode != EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS)
        {
            Shader.EnableKeyword("LIGHTING_BAKED_IN_VERTEX_ON");
            Shader.DisableKeyword("LIGHTING_BAKED_IN_VERTEX_OFF");
        }
        else
        {
            Shader.EnableKeyword("LIGHTING_BAKED_IN_VERTEX_OFF");
            Shader.DisableKeyword("LIGHTING_BAKED_IN_VERTEX_ON");
        }

        // Lightmaps also need the quality setting, and the _Lightmap texture is bound only in this
        // branch.
        if (_lightmapPreset && _lightmapPreset.RenderParams.UseLightmap &&NormandyQualityRenderSettings.UseLightmaps && visualMode != EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS)
        {
            //note we can only use lightmaps on level geometry. If any non-level objects use it, Unity crashes when using "Most Important"
            Shader.EnableKeyword("DD2_LIGHTMAP_ON");
            Shader.DisableKeyword("DD2_LIGHTMAP_OFF");
            Shader.SetGlobalTexture("_Lightmap", _lightmapPreset.RenderParams.LightmapTexture);
        }
        else
        {
            Shader.EnableKeyword("DD2_LIGHTMAP_OFF");
            Shader.DisableKeyword("DD2_LIGHTMAP_ON");
        }
    }
}
