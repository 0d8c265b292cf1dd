/*
 * Three-pass bloom and sun-shaft post effect. Pass 0 writes a brightness image of the frame; if a
 * procedural cloud skybox is found, it then draws a sky-difference mesh into that image and blacks
 * out a one-pixel border. Pass 1 blurs horizontally into a smaller texture, then runs the first
 * radial sun-shaft blur into it; pass 2 blurs vertically into the final texture and runs a
 * six-times wider radial blur. Init registers the three render textures and builds the five
 * materials that Destroy frees. PatchCompose binds the final texture and sun colour to the compose
 * material.
 */
using UnityEngine;

/*!
\brief Класс эффекта, объединяющего 4 части: 1) процедурный скайбокс, 2) слияние скайбокса и сцены, 3) суншафты, 4) блум.
*/
public class BloomSunShaftPostEffect : PostEffect
{
    const string SEPARABLE_BLUR_SHADER = "DD2/Postprocess/SeparableBlurBloom";
    const string BRIGHTNESS_SHADER = "Helios/Post Effect/Brightness";
    const string SKYBOX_DIFFERENCE_SHADER = "DD2/Postprocess/ProceduralSkyboxDifference";
    const string RADIAL_BLUR_SHADER = "ZenmetorShaders/Postprocess/SunShaftsRadialBlur";
    const string BORDER_FILL_SHADER = "DD2/Internal/CustomDepth";
    /// <summary>
    /// Matches the three branches of DoPass, indexes 0 to 2.
    /// </summary>
    const int PASS_COUNT = 3;

    Material _bloomBlurMaterial = null;///< материал размытия Блума
    Material _brightnessMaterial = null;///< материал яркости Блума
    public  Material _radialBlurMaterial = null;///< материал радиального размытия
    Material _proceduralSkyboxDiff = null;///< материал разницы в скайбоксе
    Material _borderFillMaterial = null;///< материал заливки границ
    ProceduralSkybox _proceduralSkybox = null;///< процедурный скайбокс

    /// <summary>
    /// Written in pass 0 and read in pass 1.
    /// </summary>
    RenderTextureWrapper _brightnessTexture; 
    /// <summary>
    /// Final output of pass 2, bound to the compose material in PatchCompose.
    /// </summary>
    RenderTextureWrapper _verticalBloomTexture; 
    /// <summary>
    /// Intermediate written in pass 1 and read in pass 2.
    /// </summary>
    RenderTextureWrapper _horizontalBloomTexture; 

    BloomSunShaftPostEffect() : base() {}

    /*!
    \brief Получить количество проходов
    */
    public override int GetPassCount()
    {
        return PASS_COUNT;
    }

    /*!
    \brief Инициализация для эффекта объединения скайбокса и Блума с суншафтами
    \f Задает нужные материалы и спец. текстуры для записи результатов этапов во время рендера.
    \param[in] settings настройки для эффекта комбинированных Блума и солнечных лучей
    \param[in] postProcessManagerCamera используемая камера
    \param[in] renderTextureManager используемый менеджер рендер текстур
    */
    public override void Init(PostEffectSettings settings,
                              Camera postProcessManagerCamera,
                              RenderTextureManager renderTextureManager)
    {
        Debug.Log("BloomSunShaft::Init");
        int screenWidth, screenHeight;
        PostProcessManager.GetScreenSize(out screenWidth, out screenHeight);
        // Simplified mode uses larger buffers. At 1920x1080 it gives brightness 960x540,
        // horizontal 480x270 and vertical 960x540; otherwise 480x270, 240x135 and 480x270. Integer
        // division truncates odd sizes.
        if (NormandyQualityRenderSettings.PostEffectsSet == NormandyQualityRenderSettings.EPostEffectsSet.Simplified)
        {
            _brightnessTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 2, screenHeight / 2, 0, false, RenderTextureFormat.ARGB32));
            _horizontalBloomTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 4, screenHeight / 4, 1, false, RenderTextureFormat.ARGB32));
            _verticalBloomTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 2, screenHeight / 2, 2, true, RenderTextureFormat.ARGB32));
        }
        else
        {
            _brightnessTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 4, screenHeight / 4, 0, false, RenderTextureFormat.ARGB32));
            _horizontalBloomTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 8, screenHeight / 8, 1, false, RenderTextureFormat.ARGB32));
            _verticalBloomTexture=renderTextureManager.RegisterRenderTextureDemand(
                new PostEffectTextureRequirement(screenWidth / 4, screenHeight / 4, 2, true, RenderTextureFormat.ARGB32));
        }

        // Each material is built from a shader looked up by name, labelled with the effect's type
        // name, and hidden and excluded from saving, so Destroy must free it explicitly.
        _bloomBlurMaterial = new Material(Shader.Find(SEPARABLE_BLUR_SHADER));
        _bloomBlurMaterial.name = this.GetType() + " Bloom Blur Material";
        _bloomBlurMaterial.hideFlags = HideFlags.HideAndDontSave;

        _brightnessMaterial = new Material(Shader.Find(BRIGHTNESS_SHADER));
        _brightnessMaterial.name = this.GetType() + " Brightness Material";
        _brightnessMaterial.hideFlags = HideFlags.HideAndDontSave;

        _radialBlurMaterial = new Material(Shader.Find(RADIAL_BLUR_SHADER));
        _radialBlurMaterial.name = this.GetType() + " Radial Blur Material";
        _radialBlurMaterial.hideFlags = HideFlags.HideAndDontSave;

        _proceduralSkyboxDiff = new Material(Shader.Find(SKYBOX_DIFFERENCE_SHADER));
        _proceduralSkyboxDiff.name = this.GetType() + " Skybox Difference Material";
        _proceduralSkyboxDiff.hideFlags = HideFlags.HideAndDontSave;

        _borderFillMaterial = new Material(Shader.Find(BORDER_FILL_SHADER));
        _borderFillMaterial.name = this.GetType() + " Border Fill Material";
        _borderFillMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    public override void Destroy()
    {
        // Each material is destroyed only if present and then nulled, so a second Destroy skips
        // it.
        if (null != _bloomBlurMaterial)
        {
            UnityEngine.Object.DestroyImmediate(_bloomBlurMaterial);
            _bloomBlurMaterial = null;
        }

        if (null != _brightnessMaterial)
        {
            UnityEngine.Object.DestroyImmediate(_brightnessMaterial);
            _brightnessMaterial = null;
        }

        if (null != _radialBlurMaterial)
        {
            UnityEngine.Object.DestroyImmediate(_radialBlurMaterial);
            _radialBlurMaterial = null;
        }

        if (null != _proceduralSkyboxDiff)
        {
            UnityEngine.Object.DestroyImmediate(_proceduralSkyboxDiff);
            _proceduralSkyboxDiff = null;
        }

        if (null != _borderFillMaterial)
        {
            UnityEngine.Object.DestroyImmediate(_borderFillMaterial);
            _borderFillMaterial = null;
        }
    }

    public override void Show()
    {
        base.Show();
        // The keywords are global, so every shader that checks this pair sees the effect's state.
        Shader.EnableKeyword("BLOOM_SUN_SHAFT_ENABLED");
        Shader.DisableKeyword("BLOOM_SUN_SHAFT_DISABLED");
    }

    public override void Hide()
    {
        base.Hide();
        Shader.DisableKeyword("BLOOM_SUN_SHAFT_ENABLED");
        Shader.EnableKeyword("BLOOM_SUN_SHAFT_DISABLED");
        // Hide also forces the bloom alpha mask keyword pair off, which Show does not restore.
        Shader.DisableKeyword("BLOOM_ALPHA_MASK_ON");
        Shader.EnableKeyword("BLOOM_ALPHA_MASK_OFF");
    }

    /// <summary>
    /// Draws four black quads one texel wide along the left, right, bottom and top edges of the
    /// destination, in 0..1 ortho space. The destination is bound both as the BorderTex input and
    /// as the render target. At width 480 the left strip spans x from 0 to 1/480.
    /// </summary>
    void DrawBorder(RenderTextureWrapper destination, Material borderFillMaterial)
    {
        destination.ApplyToMaterial(borderFillMaterial, "BorderTex", "BorderTex_ST");
        destination.SetAsDestination();
        // Always true here, so the v texture coordinate runs from 1 at the bottom to 0 at the top.
        bool invert = true;

        float x1 = 0f;
        float x2 = 0f + 1.0f / (destination.Width() * 1.0f);
        float y1 = 0f;
        float y2 = 1f;

        float ytext0, ytext1;
        if (invert)
        {
            ytext0 = 1f;
            ytext1 = 0f;
        }
        else
        {
            ytext0 = 0f;
            ytext1 = 1f;
        }

        GL.PushMatrix();
        GL.LoadOrtho(); // Note: z value of vertices don't make any difference as we are doing ortho for quads  

        borderFillMaterial.SetColor("_Color", Color.black);
        borderFillMaterial.SetPass(0);
        GL.Begin(GL.QUADS);

        GL.TexCoord2(0f, ytext0); GL.Vertex3(x1, y1, 0.1f); // BL
        GL.TexCoord2(1f, ytext0); GL.Vertex3(x2, y1, 0.1f); // BR
        GL.TexCoord2(1f, ytext1); GL.Vertex3(x2, y2, 0.1f); // TR
        GL.TexCoord2(0f, ytext1); GL.Vertex3(x1, y2, 0.1f); // TL

        // Right strip: from one texel short of the right edge to the edge.
        x1 = 1f - 1.0f / (destination.Width() * 1.0f);
        x2 = 1f;
        y1 = 0f;
        y2 = 1f;
        GL.TexCoord2(0f, ytext0); GL.Vertex3(x1, y1, 0.1f); // BL
        GL.TexCoord2(1f, ytext0); GL.Vertex3(x2, y1, 0.1f); // BR
        GL.TexCoord2(1f, ytext1); GL.Vertex3(x2, y2, 0.1f); // TR
        GL.TexCoord2(0f, ytext1); GL.Vertex3(x1, y2, 0.1f); // TL

        x1 = 0f;
        x2 = 1f;
        y1 = 0f;
        // Bottom strip, one texel high.
        y2 = 0f + 1.0f / (destination.Height() * 1.0f);
        GL.TexCoord2(0f, ytext0); GL.Vertex3(x1, y1, 0.1f); // BL
        GL.TexCoord2(1f, ytext0); GL.Vertex3(x2, y1, 0.1f); // BR
        GL.TexCoord2(1f, ytext1); GL.Vertex3(x2, y2, 0.1f); // TR
        GL.TexCoord2(0f, ytext1); GL.Vertex3(x1, y2, 0.1f); // TL

        x1 = 0f;
        x2 = 1f;
        y1 = 1f - 1.0f / (destination.Height() * 1.0f);
        y2 = 1f;
        GL.TexCoord2(0f, ytext0); GL.Vertex3(x1, y1, 0.1f); // BL
        GL.TexCoord2(1f, ytext0); GL.Vertex3(x2, y1, 0.1f); // BR
        GL.TexCoord2(1f, ytext1); GL.Vertex3(x2, y2, 0.1f); // TR
        GL.TexCoord2(0f, ytext1); GL.Vertex3(x1, y2, 0.1f); // TL

        GL.End();
        GL.PopMatrix();

    }

    /// <summary>
    /// Only runs when a skybox is found; otherwise the destination keeps the brightness output
    /// unchanged.
    /// </summary>
    void ProceduralSkyboxDifference(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings) 
    {
        // The skybox is searched for lazily and cached: the first ProceduralSkybox whose mesh
        // renderer's shared material uses a shader named with "DD2/SkyClouds_Optimize". The search
        // repeats on every call while none is found.
        if (!_proceduralSkybox)
        {
            foreach (ProceduralSkybox skybox in UnityEngine.Object.FindObjectsOfType(typeof(ProceduralSkybox)))
            {
                MeshRenderer mr = skybox.renderer as MeshRenderer;
                if (mr && mr.sharedMaterial && mr.sharedMaterial.shader.name.Contains("DD2/SkyClouds_Optimize"))
                {
                    _proceduralSkybox = skybox;
                    break;
                }
            }
        }

        if (_proceduralSkybox)
        {
            Material fairySkyboxMaterial = (_proceduralSkybox.renderer as MeshRenderer).sharedMaterial;
            // Copies the sky colours from the live skybox material so the difference shader works
            // with the same colours.
            _proceduralSkyboxDiff.SetVector("_SkyColor1", fairySkyboxMaterial.GetVector("_SkyColor1"));
            _proceduralSkyboxDiff.SetVector("_SkyColor2", fairySkyboxMaterial.GetVector("_SkyColor2"));

            Vector3 v = SunShaftVector(settings.SunPosition);
            // The w component carries SunShaftMaxRadius alongside the sun's viewport position.
            _proceduralSkyboxDiff.SetVector("_SunPosition", new Vector4(v.x, v.y, v.z, settings.SunShaftMaxRadius));
            _proceduralSkyboxDiff.SetFloat("_RaysThreshold", settings.SunShaftRaysThreshold);
            _proceduralSkyboxDiff.SetFloat("_HorizonLevel", HorizonLevel());
            _proceduralSkyboxDiff.SetTexture("_DifferenceMask", settings.SunShaftTresholdRamp);

            Mesh mesh = _proceduralSkybox.GetComponent<MeshFilter>().sharedMesh;

            // Draws the skybox mesh with its own world matrix into the destination, reading the
            // source frame.
            RenderTextureManager.DrawMeshNow(source,
                                             destination,
                                             mesh,
                                             _proceduralSkyboxDiff,
                                             0,
                                             _proceduralSkybox.transform.localToWorldMatrix);

            DrawBorder(destination, _borderFillMaterial);
        }
    }


    /// <summary>
    /// Projects a point 1000 units ahead of the camera down to y = 0 and returns its viewport
    /// height; returns 0 without a main camera.
    /// </summary>
    float HorizonLevel() 
    {
        Camera cachedMainCamera = RenderManager.GetMainCamera();
        if (cachedMainCamera == null)
        {
            return 0f;
        }
        Vector3 point = cachedMainCamera.transform.position + cachedMainCamera.transform.forward * 1000f;
        point.y = 0f;
        return cachedMainCamera.WorldToViewportPoint(point).y;
    }

    /// <summary>
    /// Returns the sun's viewport coordinates: x and y are screen fractions, and z is the distance
    /// along the view, negative when the sun is behind the camera. Returns zero without a main
    /// camera.
    /// </summary>
    Vector3 SunShaftVector(Vector3 SunPosition)
    {
        Camera cachedMainCamera = RenderManager.GetMainCamera();
        if (cachedMainCamera == null)
        {
            return Vector3.zero;
        }
        Vector3 v = new Vector3(0.5f, 0.5f, 0f);
        v = cachedMainCamera.WorldToViewportPoint(SunPosition);
        return v;
    }

    void RadialBlurStep1(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings)
    {

        Vector3 v = SunShaftVector(settings.SunPosition);
        // ofs is radius * 96 and b4 works out to radius * 0.25, so radius 2 gives b4 0.5. The y
        // component is scaled by height / width to keep the blur round; a 480x270 target gives 0.5
        // * 0.5625.
        float ofs = settings.SunShaftBlurRadius * 768.0f / 8.0f;
        float b4 = (ofs * (1.0f / 768.0f) * 2f);
        _radialBlurMaterial.SetVector("_BlurRadius4", new Vector4(b4, b4 * destination.Height() / destination.Width(), 0.0f, 0.0f));
        _radialBlurMaterial.SetVector("_SunPosition", new Vector4(v.x, v.y, v.z, settings.SunShaftMaxRadius));
        RenderTextureManager.Blit(source, destination, _radialBlurMaterial, 1);
        
    }

    void RadialBlurStep2(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings)
    {

        Vector3 v = SunShaftVector(settings.SunPosition);
        float ofs = settings.SunShaftBlurRadius * 768.0f / 8.0f;
        // Same scale as step 1 but six times larger: b4 is radius * 1.5, so radius 2 gives 3.
        float b4 = (ofs * 6.0f / 768.0f * 2.0f);
        _radialBlurMaterial.SetVector("_BlurRadius4", new Vector4(b4, b4 * destination.Height() / destination.Width(), 0.0f, 0.0f));
        _radialBlurMaterial.SetVector("_SunPosition", new Vector4(v.x, v.y, v.z, settings.SunShaftMaxRadius));
        RenderTextureManager.Blit(source, destination, _radialBlurMaterial, 1);
    }

    void HorizontalBloomBlur(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings)
    {
        float ofs = settings.blurSpread;
        // A horizontal-only offset; the vertical pass uses the same spread on y.
        _bloomBlurMaterial.SetVector("offsets", new Vector4(ofs, 0.0f, 0.0f, 0.0f));
        RenderTextureManager.Blit(source, destination, _bloomBlurMaterial, 0);
    }

    void VerticalBloomBlur(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings)
    {
        float ofs = settings.blurSpread;
        _bloomBlurMaterial.SetVector("offsets", new Vector4(0f, ofs, 0f, 0f));

        // Dirty glare uses shader pass 1 with the glare texture and intensity; otherwise the plain
        // blur pass 0 runs.
        if (settings.UseDirtyGlare)
        {
            _bloomBlurMaterial.SetTexture("_GlareDirty", settings.GlareTexture);
            _bloomBlurMaterial.SetFloat("_GlareIntensity", settings.GlareIntensity);
            RenderTextureManager.Blit(source, destination, _bloomBlurMaterial, 1);
        }
        else
        {
            RenderTextureManager.Blit(source, destination, _bloomBlurMaterial, 0);
        }
    }

    void Brightness(RenderTextureWrapper source, RenderTextureWrapper destination, BloomSunShaftPostEffectSettings settings)
    {
        _brightnessMaterial.SetVector("_BloomSaturation", settings.saturation);
        _brightnessMaterial.SetFloat("_BloomBlackThreshold", settings.blackThreshold);
        _brightnessMaterial.SetFloat("_BloomScale", settings.intensity);

        RenderTextureManager.Blit(source, destination, _brightnessMaterial, 0);
    }

    public override void DoPass(PostEffectSettings settings,
                                RenderTextureWrapper source,
                                RenderTextureWrapper sourceDepth,
                                int passIdx)
    {

        // The as cast yields null for any other settings type, and the first settings access in a
        // helper then throws.
        BloomSunShaftPostEffectSettings s = settings as BloomSunShaftPostEffectSettings;
        // The passes depend on order: pass 1 reads pass 0's output and pass 2 reads pass 1's.
        // Indexes outside 0..2 do nothing.
        if (passIdx == 0)
        {
            Brightness(source, _brightnessTexture, s);
            ProceduralSkyboxDifference(source, _brightnessTexture, s);
        }
        else if (passIdx == 1)
        {
            HorizontalBloomBlur(_brightnessTexture, _horizontalBloomTexture, s);
            RadialBlurStep1(_brightnessTexture, _horizontalBloomTexture, s);
        }
        else if (passIdx == 2)
        {
            VerticalBloomBlur(_horizontalBloomTexture, _verticalBloomTexture, s);
            RadialBlurStep2(_horizontalBloomTexture, _verticalBloomTexture, s);
        } 
    }

    public override PipelineResetStatus Tick(PostEffectSettings settings)
    {
        return base.Tick(settings);
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        BloomSunShaftPostEffectSettings s = settings as BloomSunShaftPostEffectSettings;

        // Exposes the final pass 2 texture to the compose shader with its scale/offset.
        _verticalBloomTexture.ApplyToMaterial(composeMaterial, "_BloomSunShaftTexture", "_BloomSunShaftTexture_ST");

        composeMaterial.SetColor("_SunColor", s.SunColor);

        // _SunColor is overwritten here: colour times SunIntensity when the sun's viewport z is
        // zero or more (in front of the camera), else zero. Intensity 2 doubles the colour.
        if (SunShaftVector(s.SunPosition).z >= 0.0f)
        {
            composeMaterial.SetVector("_SunColor", s.SunColor * s.SunIntensity);
        }
        else
        {
            composeMaterial.SetColor("_SunColor", Vector4.zero);
        }
    }

    /*!
    \brief Перечисление типов комбинирования буфера глубины и цветовых буферов для Блума
    */
    enum BloomMask
    {
        Unknown,///< неопределенное состояние комбинирования буферов
        Disabled,///< комбинирование выключено
        Enabled,///< коминирование включено
    }

}
