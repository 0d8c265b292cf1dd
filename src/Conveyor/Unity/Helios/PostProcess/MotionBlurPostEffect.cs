using System.Collections.Generic;
using UnityEngine;

/**
 * Helios/PostEffect/Motion Blur
 * 
 * This Post effect mimics the behavior of motion blur of a camera, modeling streaked geometry with a velocity field
 * 
 * @usage
 * 
 * Attach this script to the active image effect camera
 */
public class MotionBlurPostEffect : PostEffect
{	
    // Directory Settings
    static readonly string CAPTURE_VELOCITY_FIELD_SHADER = "Helios/Post Effect/Motion Blur (Capture Velocity Field)";
    
    // Private Variables
    Camera _camera;
    Camera _velocityFieldCamera;
    RenderTexture _velocityFieldTexture;
    Shader _velocityFieldCaptureShader;
    Matrix4x4 _prevV;
    Matrix4x4 _prevVP;
    MotionBlurPostEffectSettings.VelocityBufferSize _velocityBufferSize;
    bool _stretchBlurredGeometry;
    
    // first-time we need to backread previous positions and velocity vectors
    bool _firstTime = true;
    
    /// <summary>
    /// This list is static, so it is shared by every motion blur instance. Helpers add themselves
    /// in OnEnable and remove themselves in OnDisable.
    /// </summary>
    static List< MotionBlurPostEffectCaptureVelocityHelper > _blurredObjects = new List< MotionBlurPostEffectCaptureVelocityHelper >();

    public static void RegisterObject( MotionBlurPostEffectCaptureVelocityHelper obj )
    {
        _blurredObjects.Add( obj );
    }
	
    public static void DeregisterObject( MotionBlurPostEffectCaptureVelocityHelper obj )
    {
        _blurredObjects.Remove( obj );
    }

    public override int GetPassCount()
    {
        return 1;
    }

    /// <summary>
    /// Keeps exactly one keyword of the on/off pair enabled. Keywords are touched only when the
    /// value changes, unless force is set. Init forces because the cached bool may not match the
    /// current global keyword state.
    /// </summary>
    static void AdjustShaderKeyword( ref bool cachedEnabled, bool actualEnabled, bool force, string enableKeyword, string disableKeyword )
    {
        if ( force || cachedEnabled != actualEnabled )
        {
            cachedEnabled = actualEnabled;

            if ( cachedEnabled )
            {
                Shader.EnableKeyword( enableKeyword );
                Shader.DisableKeyword( disableKeyword );
            }
            else
            {
                Shader.DisableKeyword( enableKeyword );
                Shader.EnableKeyword( disableKeyword );
            }
        }
    }

    public override void Init( PostEffectSettings settings, Camera postProcessManagerCamera, RenderTextureManager renderTextureManager )
    {
        int screenWidth;
        int screenHeight;

        PostProcessManager.GetScreenSize( out screenWidth, out screenHeight );

        MotionBlurPostEffectSettings motionBlurPostEffectSettings = settings as MotionBlurPostEffectSettings;
        _velocityBufferSize  = motionBlurPostEffectSettings.velocityBufferSize;

        AdjustShaderKeyword( ref _stretchBlurredGeometry, motionBlurPostEffectSettings.stretchBlurredGeometry, true, 
                             "MOTION_BLUR_STRETCH_GEOMETRY_ON", "MOTION_BLUR_STRETCH_GEOMETRY_OFF" );

        // The velocity buffer is half the screen size, and Low quarters it, e.g. 1920x1080 becomes
        // 960x540, then 480x270.
        screenWidth = screenWidth / 2;
        screenHeight /= 2;

        if ( MotionBlurPostEffectSettings.VelocityBufferSize.Low == _velocityBufferSize )
        {
            screenWidth = screenWidth / 2;
            screenHeight /= 2;
        }

        RenderTextureManager.CreateRenderTexture( out _velocityFieldTexture, this.GetType() + " Velocity Field", screenWidth, screenHeight, RenderTextureFormat.ARGB32, 16, FilterMode.Bilinear );

        _velocityFieldCaptureShader = Shader.Find( CAPTURE_VELOCITY_FIELD_SHADER );

        GameObject go = new GameObject( this.GetType() + " Velocity Camera", typeof( Camera ) );
        go.hideFlags = HideFlags.HideAndDontSave;

        // The camera is disabled so it renders only through the explicit RenderWithShader call in
        // DoPass.
        _velocityFieldCamera = go.camera;
        _velocityFieldCamera.enabled = false;

        _camera = postProcessManagerCamera;
    }

    public override void Destroy()
    {
        if ( null != _velocityFieldCamera )
        {
            UnityEngine.Object.DestroyImmediate( _velocityFieldCamera.gameObject );
            _velocityFieldCamera = null;
        }

        if ( null != _velocityFieldTexture )
        {
            if ( RenderTexture.active == _velocityFieldTexture )
                RenderTexture.active = null;

            UnityEngine.Object.DestroyImmediate( _velocityFieldTexture );
            _velocityFieldTexture = null;
        }
    }

    public override void Show()
    {
        base.Show();

        Shader.EnableKeyword( "MOTION_BLUR_ENABLED" );
        Shader.DisableKeyword( "MOTION_BLUR_DISABLED" );

        _firstTime = true;
    }

    public override void Hide()
    {
        base.Hide();

        Shader.DisableKeyword( "MOTION_BLUR_ENABLED" );
        Shader.EnableKeyword( "MOTION_BLUR_DISABLED" );
    }
    
    // assumes materials are setup with the right params/settings
    public override void DoPass( PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIdx )
    {
        if ( 0 == passIdx )
        {
            MotionBlurPostEffectSettings motionBlurPostEffectSettings = settings as MotionBlurPostEffectSettings;

            // capture velocity field
            _velocityFieldCamera.CopyFrom( _camera );

            // fixes the very large offset screen space coordinates used when rendering the velocity field.
            // can't use Color.gray because it tries to do a silly thing where it blends toward white, putting us at 0.501960814
            _velocityFieldCamera.backgroundColor = new Color( 0.498039216F, 0.5f, 0.498039216f, 0.5f ); 
            _velocityFieldCamera.clearFlags = CameraClearFlags.Color;

            // only capture objects that can blur
            _velocityFieldCamera.cullingMask = (int)motionBlurPostEffectSettings.cullingMask; 

            // grab V and VP matrices
            Matrix4x4 V = _camera.worldToCameraMatrix;
            // The projection is adapted for the graphics API. Passing true indicates rendering
            // into a texture, which matches the velocity target.
            Matrix4x4 VP = GL.GetGPUProjectionMatrix( _camera.projectionMatrix, true ) * V;

            // On the first pass after Show, the previous matrices equal the current ones, so
            // camera movement adds no velocity that frame.
            if ( _firstTime )
            {
                // first initial value case
                _prevV = V;
                _prevVP = VP;
            }

            // Both loops use the same count, so every object changed by PreMotionRender is
            // restored by PostMotionRender.
            int capturedObjCount = _blurredObjects.Count;

            for ( int i = 0; i < capturedObjCount; i++ )
            {
                _blurredObjects[ i ].PreMotionRender( ref _prevV, ref _prevVP );
            }

            _firstTime = false;

            // save off reference motion matrices
            _prevV = V;
            _prevVP = VP;

            _velocityFieldCamera.targetTexture = _velocityFieldTexture;
            
            // Objects are drawn with the capture shader, selected by their RenderType tag.
            _velocityFieldCamera.RenderWithShader( _velocityFieldCaptureShader, "RenderType" );
            
            // restore materials/states
            for ( int i = 0; i < capturedObjCount; i++ )
            {
                _blurredObjects[ i ].PostMotionRender();
            }
        }
    }

    public override PipelineResetStatus Tick( PostEffectSettings settings )
    {
        // super hacky interface allows us to change some shader parameters that can't be adjusted in real time otherwise
        MotionBlurPostEffectSettings motionBlurPostEffectSettings = settings as MotionBlurPostEffectSettings;

        AdjustShaderKeyword( ref _stretchBlurredGeometry, motionBlurPostEffectSettings.stretchBlurredGeometry, false, 
                             "MOTION_BLUR_STRETCH_GEOMETRY_ON", "MOTION_BLUR_STRETCH_GEOMETRY_OFF" );

        // A buffer size change needs the velocity texture reallocated at its new size in Init,
        // hence a reset.
        return ( motionBlurPostEffectSettings.velocityBufferSize != _velocityBufferSize ) ? PipelineResetStatus.Reset : PipelineResetStatus.DontReset;
    }

    // base class override - required to implement in subclasses
    public override void PatchCompose( PostEffectSettings settings, Material composeMaterial )
    {
        // tweak blur based on settings
        composeMaterial.SetFloat( "_BlurScale", ( settings as MotionBlurPostEffectSettings ).blurScale );

        // send over the medial cut
        composeMaterial.SetTexture( "_Velocity", _velocityFieldTexture );
    }
}
