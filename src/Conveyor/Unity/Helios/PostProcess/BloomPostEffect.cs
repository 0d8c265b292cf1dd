/*
 * Produces a bloom in a chain of passes. Pass 0 writes a brightness-filtered copy of the source
 * into a half-resolution texture. The passes after it alternate horizontal and vertical separable
 * Gaussian blurs between two textures, which are shrunk a further half when the bloom size is
 * Small. PatchCompose then binds the last vertical result to the compose material. Init must run
 * before the other members, because it caches the quality and size that Tick compares against and
 * creates the shared materials. Show, Hide and Tick flip global shader keyword pairs, and the
 * cached mask state keeps Tick from resetting them every frame.
 */
using UnityEngine;

/**
 * Helios/PostEffect/Bloom
 * 
 * This Post effect adds a blur to an image, and adds emphasis to the brighter pixels in the image
 * 
 * @usage
 * 
 * Attach this script to an active image effect camera
 */
public class BloomPostEffect : PostEffect
{    
    // Character constants
    const string SEPARABLE_BLUR_SHADER = "Helios/Post Effect/Separable Gaussian Blur";
    const string BRIGHTNESS_SHADER = "Helios/Post Effect/Brightness";

    // Private Variables
    BloomPostEffectSettings.BlurQuality _blurQuality;
    BloomPostEffectSettings.BloomSize _bloomSize;
    Material _bloomBlurMaterial;
    Material _brightnessMaterial;
    RenderTextureWrapper _brightnessTexture;
    RenderTextureWrapper _verticalBloomTexture;
    RenderTextureWrapper _horizontalBloomTexture;

    // For performance - minimal flags for reducing shader requirements
    enum BloomMask { Unknown, Disabled, Enabled };
    /// <summary>
    /// Unknown is neither cached state, so the next Tick sets the alpha-mask keyword pair whichever
    /// branch it takes.
    /// </summary>
    BloomMask _bloomMask = BloomMask.Unknown;

    // Plugin Setup
    int _passCount = -1;
    
    protected BloomPostEffect()
    {
    }
    
    // Properties
    protected RenderTextureWrapper brightnessTexture
    {
        get { return _brightnessTexture; }
    }
    protected RenderTextureWrapper verticalBloomTexture 
    { 
        get { return _verticalBloomTexture; }
    }
    protected RenderTextureWrapper horizontalBloomTexture
    {
        get { return _horizontalBloomTexture; }
    }

    /// <summary>
    /// Any quality other than High or Medium gives 3 passes. Every count is odd, so the last pass
    /// index (6, 4 or 2) is always a vertical blur into the vertical texture.
    /// </summary>
    static int BlurQualityToPassCount( BloomPostEffectSettings.BlurQuality blurQuality )
    {
        switch ( blurQuality )
        {
        case BloomPostEffectSettings.BlurQuality.High: return 7;
        case BloomPostEffectSettings.BlurQuality.Medium: return 5;
        default: return 3;
        }
    }
    
    /// <summary>
    /// Returns -1 until Init has set the count from the blur quality.
    /// </summary>
    public override int GetPassCount()
    {
        return _passCount;
    }

    public override void Init( PostEffectSettings settings, Camera postProcessManagerCamera, RenderTextureManager renderTextureManager )
    {
        // For any other settings type the cast yields null and the next line throws, so Init
        // requires BloomPostEffectSettings.
        BloomPostEffectSettings bloomPostEffectSettings = settings as BloomPostEffectSettings;
        _blurQuality = bloomPostEffectSettings.blurQuality;
        _bloomSize = bloomPostEffectSettings.bloomSize;
        _passCount = BlurQualityToPassCount( _blurQuality );

        int screenWidth;
        int screenHeight;
        PostProcessManager.GetScreenSize( out screenWidth, out screenHeight );

        // Integer division truncates, so 1920x1080 gives a 960x540 brightness texture and an odd
        // 1081 becomes 540.
        screenWidth /= 2;
        screenHeight /= 2;

        _brightnessTexture = renderTextureManager.RegisterRenderTextureDemand( new PostEffectTextureRequirement( screenWidth, screenHeight, 0, false, RenderTextureFormat.ARGB32 ) );

        // Small halves again, so the two blur textures in the example above are 480x270 while the
        // brightness texture stays 960x540.
        if ( BloomPostEffectSettings.BloomSize.Small == _bloomSize )
        {
            screenWidth /= 2;
            screenHeight /= 2;
        }

        _horizontalBloomTexture = renderTextureManager.RegisterRenderTextureDemand( new PostEffectTextureRequirement( screenWidth, screenHeight, 1, false, RenderTextureFormat.ARGB32 ) );
        _verticalBloomTexture = renderTextureManager.RegisterRenderTextureDemand( new PostEffectTextureRequirement( screenWidth, screenHeight, 2, true, RenderTextureFormat.ARGB32 ) );

        // These materials are hidden and never saved, so only Destroy frees them.
        _bloomBlurMaterial = new Material( Shader.Find( SEPARABLE_BLUR_SHADER ) );
        _bloomBlurMaterial.name = this.GetType() + " Bloom Blur Material";
        _bloomBlurMaterial.hideFlags = HideFlags.HideAndDontSave;

        _brightnessMaterial = new Material( Shader.Find( BRIGHTNESS_SHADER ) );
        _brightnessMaterial.name = this.GetType() + " Brightness Material";
        _brightnessMaterial.hideFlags = HideFlags.HideAndDontSave;

        // Re-initialising forgets the old mask state so the next Tick rewrites the keywords.
        _bloomMask = BloomMask.Unknown;
    }

    public override void Destroy()
    {
        if ( null != _bloomBlurMaterial )
        {
            UnityEngine.Object.DestroyImmediate( _bloomBlurMaterial );
            _bloomBlurMaterial = null;
        }

        if ( null != _brightnessMaterial )
        {
            UnityEngine.Object.DestroyImmediate( _brightnessMaterial );
            _brightnessMaterial = null;
        }
    }

    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword( "BLOOM_ENABLED" );
        Shader.DisableKeyword( "BLOOM_DISABLED" );
    }

    public override void Hide()
    {
        base.Hide();

        Shader.DisableKeyword( "BLOOM_ENABLED" );
        Shader.EnableKeyword( "BLOOM_DISABLED" );

        // Hide turns the alpha mask off with the effect. A later Tick with masked and enabled
        // settings turns it back on, because the cache no longer reads Enabled.
        _bloomMask = BloomMask.Disabled;
        Shader.DisableKeyword( "BLOOM_ALPHA_MASK_ON" );
        Shader.EnableKeyword( "BLOOM_ALPHA_MASK_OFF" );
    }

    // subclasses need to set up shader passes appropriately
    protected void HorizontalBloomBlur( BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination )
    {
        // The spread is turned into a texture-coordinate step: a spread of 1 over a 480-wide
        // source gives about 0.00208, one texel.
        float pixelBlurOffs = settings.blurSpread / source.Width();
        _bloomBlurMaterial.SetVector( "offsets", new Vector4( pixelBlurOffs, 0.0f, 0.0f, 0.0f ) );

        // Both blur directions share one material and shader pass; only the offsets vector set
        // just before the Blit differs.
        RenderTextureManager.Blit( source, destination, _bloomBlurMaterial, 0 );
    }

    protected void VerticalBloomBlur( BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination )
    {
        float pixelBlurOffs = settings.blurSpread / source.Height();
        _bloomBlurMaterial.SetVector( "offsets", new Vector4( 0.0f, pixelBlurOffs, 0.0f, 0.0f ) );

        RenderTextureManager.Blit( source, destination, _bloomBlurMaterial, 0 );
    }

    protected void Brightness( BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination )
    {
        _brightnessMaterial.SetVector( "_BloomSaturation", settings.saturation );
        _brightnessMaterial.SetFloat( "_BloomBlackThreshold", settings.blackThreshold );
        _brightnessMaterial.SetFloat( "_BloomScale", settings.intensity );

        RenderTextureManager.Blit( source, destination, _brightnessMaterial, 0 );
    }

    public override void DoPass( PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIdx )
    {
        BloomPostEffectSettings bloomPostEffectSettings = settings as BloomPostEffectSettings;

        // With High quality the order is: brightness, H(brightness to horizontal), V, H, V, H, V.
        // Each horizontal pass after the first reads the previous vertical result.
        switch ( passIdx )
        {
        case 0: // pass 0
            Brightness( bloomPostEffectSettings, source, _brightnessTexture );
            break;
        case 1:
            HorizontalBloomBlur( bloomPostEffectSettings, _brightnessTexture, _horizontalBloomTexture );
            break;
        case 3: 
        case 5:
            HorizontalBloomBlur( bloomPostEffectSettings, _verticalBloomTexture, _horizontalBloomTexture );
            break;
        case 2:
        case 4:
        case 6:
            VerticalBloomBlur( bloomPostEffectSettings, _horizontalBloomTexture, _verticalBloomTexture );
            break;
        // Indices past the chain's length do nothing.
        default:
            break;
        }
    }

    public override PipelineResetStatus Tick( PostEffectSettings settings )
    {
        BloomPostEffectSettings bloomPostEffectSettings = settings as BloomPostEffectSettings;

        // The mask keywords go on only when the settings are both masked and enabled; any other
        // combination turns them off.
        if ( bloomPostEffectSettings.masked && bloomPostEffectSettings.enabled )
        {
            if ( _bloomMask != BloomMask.Enabled )
            {
                _bloomMask = BloomMask.Enabled;
                Shader.EnableKeyword( "BLOOM_ALPHA_MASK_ON" );
                Shader.DisableKeyword( "BLOOM_ALPHA_MASK_OFF" );
            }
        }
        else if ( _bloomMask != BloomMask.Disabled )
        {
            _bloomMask = BloomMask.Disabled;
            Shader.DisableKeyword( "BLOOM_ALPHA_MASK_ON" );
            Shader.EnableKeyword( "BLOOM_ALPHA_MASK_OFF" );
        }
        
        // The cached quality and size change only in Init, so Reset keeps being returned on every
        // Tick until Init runs again with the new values.
        return ( bloomPostEffectSettings.blurQuality != _blurQuality || bloomPostEffectSettings.bloomSize != _bloomSize ) ? PipelineResetStatus.Reset : PipelineResetStatus.DontReset;
    }

    // base class override - required to implement in subclasses
    public override void PatchCompose( PostEffectSettings settings, Material composeMaterial )
    {
        // The vertical texture holds the final result for every quality, since the chain always
        // ends on a vertical pass.
        _verticalBloomTexture.ApplyToMaterial( composeMaterial, "_BloomTexture", "_BloomTexture_ST" );
    }
}
