/*
 * Animated procedural skybox driver, also run in the editor. Start takes the renderer's shared
 * material, or destroys the object if it has no MeshRenderer. At shader LOD 200 or above it
 * renders a 512x512 helper texture once and publishes it globally. It then sets the layer and
 * switches the keywords to the default sky. Every Update packs material floats into scrolling and
 * combiner vectors. OnDestroy releases the helper texture.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProceduralSkybox : MonoBehaviour {
    private Material _skyboxMaterial;
    private RenderTexture _renderTexture;
    private Material _skyboxHelperMaterial;

    private void Start() {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null) {
            LevelBuilderUtility.DestroySafe(gameObject);
        }
        else {
            // Writes to the shared material affect every renderer that uses it.
            _skyboxMaterial = meshRenderer.sharedMaterial;
            // Below LOD 200 no helper texture is made, and OnDestroy has nothing to release.
            if (Shader.globalMaximumLOD >= 200) {
                _renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32);
                _renderTexture.Create();
                _renderTexture.name        = "ProceduralSkyboxHelperTexture";
                _renderTexture.hideFlags   = HideFlags.HideAndDontSave;
                _renderTexture.filterMode  = FilterMode.Bilinear;
                Shader.SetGlobalTexture("_SkyboxHelpTexture", _renderTexture);
                _skyboxHelperMaterial      = new Material(Shader.Find("DD2/SkyboxHelper"));
                // The helper texture is drawn once here. SetSkyBoxMaterial updates only the live
                // material.
                RenderSkyboxHelper();
            }

            gameObject.layer = LayerMask.NameToLayer("ProceduralSkybox");
            Shader.DisableKeyword("SKY_WATER");
            Shader.EnableKeyword("SKY_DEFAULT");
        }
    }

    private void Update() { UpdateParams(); }

    private void UpdateParams() {
        if (_skyboxMaterial != null) {
            float    distortionSpeed = _skyboxMaterial.GetFloat("_DistortionSpeed");
            float    maskSpeed       = _skyboxMaterial.GetFloat("_MaskSpeed");
            float    cloudsSpeed     = _skyboxMaterial.GetFloat("_CloudsSpeed");
            // Time is slowed twentyfold. For example, after 40 seconds scaledTime is 2.
            float    scaledTime      = Time.time / 20f;
            // x and w keep only the fractional part, so they scroll through 0 to 1, with w offset
            // by a half. y and z are the sine and cosine of one angle, so together they form a
            // unit vector rotating at maskSpeed. For example, distortionSpeed 0.3 at scaledTime 2
            // gives x = 0.6.
            Vector4 speed = new Vector4(
                distortionSpeed * scaledTime - Mathf.Floor(distortionSpeed * scaledTime),
                Mathf.Sin((0f - scaledTime) * maskSpeed),
                Mathf.Cos((0f - scaledTime) * maskSpeed),
                scaledTime * cloudsSpeed + 0.5f - Mathf.Floor(scaledTime * cloudsSpeed + 0.5f));
            Shader.SetGlobalVector("_CloudsSpeedNormalized", speed);
            Vector4 combiner = new Vector4(_skyboxMaterial.GetFloat("_PrimaryLightIntensity"),
                                           _skyboxMaterial.GetFloat("_SecondaryLightIntensity"),
                                           _skyboxMaterial.GetFloat("_SecondCloudLightIntensity"),
                                           _skyboxMaterial.GetFloat("_SunIntensity"));
            _skyboxMaterial.SetVector("_LightIntensityCombiner", combiner);
            combiner = new Vector4(_skyboxMaterial.GetFloat("_DistortionSpeed"),
                                   _skyboxMaterial.GetFloat("_DistortionStrength"),
                                   _skyboxMaterial.GetFloat("_DistortionMaskStrength"),
                                   _skyboxMaterial.GetFloat("_DistortionMask2ndLayerStrength"));
            _skyboxMaterial.SetVector("_DistortionCombiner", combiner);
        }
    }

    private void OnDestroy() {
        if (_renderTexture) {
            _renderTexture.Release();
            // DestroyImmediate is used so the texture is also freed when the object is destroyed
            // in edit mode.
            DestroyImmediate(_renderTexture);
            _renderTexture = null;
        }
    }

    private void RenderSkyboxHelper() {
        _skyboxHelperMaterial.CopyPropertiesFromMaterial(_skyboxMaterial);
        _skyboxHelperMaterial.SetFloat("_SecondCloudLightIntensity",
                                       _skyboxMaterial.GetFloat("_SecondCloudLightIntensity"));
        Graphics.Blit(null,
                      _renderTexture,
                      _skyboxHelperMaterial);
    }

    /// <summary>
    /// If Start has not set a material yet, this uses the renderer's material property, which gives
    /// the renderer its own copy. The new values are packed at once through UpdateParams.
    /// </summary>
    public void SetSkyBoxMaterial(Material skyBoxMaterial) {
        if (_skyboxMaterial == null)
            _skyboxMaterial = GetComponent<MeshRenderer>().material;
        _skyboxMaterial.CopyPropertiesFromMaterial(skyBoxMaterial);
        _skyboxMaterial.SetFloat("_SecondCloudLightIntensity",
                                 skyBoxMaterial.GetFloat("_SecondCloudLightIntensity"));
        UpdateParams();
    }
}
