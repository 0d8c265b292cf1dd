using UnityEngine;

/**
 * Helios/PostEffect/Motion Blur Capture Velocity Helper
 * 
 * This class is required to be attached to any objects that need to contribute to the motion blur.
 * 
 * @usage
 * 
 * Attach this script to any game object that you want to blur, and will move, and also attach the MeshRenderer and MeshFilter
 *  components, if they are not already present
 */
[ExecuteInEditMode]
[AddComponentMenu( "Helios/PostProcess/MotionBlurPostEffectCaptureVelocityHelper" )]
public class MotionBlurPostEffectCaptureVelocityHelper : MonoBehaviour
{
    // override shader than allows us to change material properties at render time
    static readonly string MOTION_BLUR_DUMMY_SHADER = "Helios/Post Effect/Motion Blur (Dummy)";

    // override shader than allows us to change material properties at render time, for *skinned* animations. Due to a Unity bug, 
    // a different shader is necessary seems in some circumstances where the GPU skins the animation
    static readonly string MOTION_BLUR_DUMMY_SKINNED_SHADER = "Helios/Post Effect/Motion Blur (Dummy Skinned)";
    
    /// <summary>
    /// Loaded once on the first enable and shared by all helpers.
    /// </summary>
    static Shader _dummyShader = null;
    static Shader _dummySkinnedShader = null;

    Matrix4x4 _prevM = Matrix4x4.identity;

    Renderer _renderer;
    Transform _transform;

    Material _velocityCaptureMaterial;
    Material[] _oldMaterials;
    bool _skinning;

    SkinnedMeshRenderer _skinningRenderer; 

    Mesh _frozenMesh;
    MeshFilter _frozenMeshFilter;
    Renderer _frozenRenderer;
    Transform _frozenTransform;

    Vector3[] _prevVertices;
    Vector4[] _prevVerticesAsTangets;
    
    // first-time we need to backread previous positions and velocity vectors
    bool _firstTime = true;
    
    void Awake()
    {
        _transform = transform;
    }

    // Use this for initialization
    void OnEnable()
    {
        _renderer = renderer;

        // Without a renderer the component disables itself before registering, so it never joins
        // the motion blur list.
        if (null == _renderer)
        {
            Debug.LogWarning( this.GetType() + ": " + this.name + " ignored for motion blur - does not have a renderer" );
            enabled = false;
            return;
        }

        MotionBlurPostEffect.RegisterObject( this ); 

        _firstTime = true;

        if ( null == _dummyShader )
        {
            _dummyShader = Shader.Find( MOTION_BLUR_DUMMY_SHADER );
            _dummySkinnedShader = Shader.Find( MOTION_BLUR_DUMMY_SKINNED_SHADER );
        }

        // check for skinning, only really necessary if there's a change during the lifetime of this component
        _skinning = ( _renderer is SkinnedMeshRenderer );

        if ( _skinning )
        {
            _velocityCaptureMaterial = new Material( _dummySkinnedShader );

            _skinningRenderer = _renderer as SkinnedMeshRenderer;

            _frozenMesh = new Mesh();

            _frozenMesh.name = name + " [frozen Mesh] " + this.GetType();

            GameObject frozenGameObject = new GameObject( name + " [frozen] " + this.GetType(), typeof( MeshFilter ), typeof( MeshRenderer ) );
            frozenGameObject.hideFlags = HideFlags.HideAndDontSave;

            _frozenTransform = frozenGameObject.transform;

            _frozenMeshFilter = frozenGameObject.GetComponent< MeshFilter >();
            _frozenMeshFilter.hideFlags = HideFlags.HideAndDontSave;
            _frozenMeshFilter.sharedMesh = _frozenMesh;

            _frozenRenderer = frozenGameObject.GetComponent< MeshRenderer >();
            _frozenRenderer.hideFlags = HideFlags.HideAndDontSave;
            _frozenRenderer.sharedMaterial = _velocityCaptureMaterial;
            _frozenRenderer.enabled = false;
        }
        else
        {
            _velocityCaptureMaterial = new Material( _dummyShader );
        }

        _velocityCaptureMaterial.name = name + " [Capture Velocity Field Material] " + this.GetType();
        _velocityCaptureMaterial.hideFlags = HideFlags.HideAndDontSave;
    }
    
    void OnDisable()
    {
        if ( _skinning )
        {
            DestroyImmediate( _frozenRenderer.gameObject );
            _skinningRenderer = null;
            _frozenMeshFilter = null;
            _frozenTransform = null;
            _prevVertices = null;
            _prevVerticesAsTangets = null;
            _skinning = false;
        }

        if ( null != _velocityCaptureMaterial )
        {
            DestroyImmediate( _velocityCaptureMaterial );
            _velocityCaptureMaterial = null;
        }

        MotionBlurPostEffect.DeregisterObject( this );
    }
    
    /// <summary>
    /// Called before the velocity render. PostMotionRender must follow it to restore the renderer
    /// or materials changed here.
    /// </summary>
    public void PreMotionRender( ref Matrix4x4 PREV_V, ref Matrix4x4 PREV_VP )
    {
        // On the first call the previous model matrix equals the current one, so the object
        // produces no velocity.
        if ( _firstTime )
        {
            // initial value case - return no velocity motion blur until something has actually moved
            _prevM = _transform.localToWorldMatrix;
        }

        Matrix4x4 PREV_MV = PREV_V * _prevM;
        Matrix4x4 PREV_MVP = PREV_VP * _prevM;

        _velocityCaptureMaterial.SetMatrix( "_PREV_MV", PREV_MV );
        _velocityCaptureMaterial.SetMatrix( "_PREV_MVP", PREV_MVP );

        // save and set materials
        if ( _skinning )
        {
            // Swap in the frozen copy at the same position, rotation and scale.
            _renderer.enabled = false;

            // set frozen GameObject
            _frozenRenderer.enabled = true;
            _frozenTransform.position = _transform.position;
            _frozenTransform.rotation = _transform.rotation;
            _frozenTransform.localScale = _transform.localScale;

            // bake skinning remesh
            _skinningRenderer.BakeMesh( _frozenMesh );

            // we need to copy the current position to the backbuffer, without these calls 
            // the old mesh would blink once when the animation is first played
            int vertexCount = _frozenMesh.vertexCount;

            // On the first frame the previous vertices are the current ones. Tangent w is set to 1
            // and is never changed later.
            if ( _firstTime )
            {
                _prevVertices = _frozenMesh.vertices;
                _prevVerticesAsTangets = new Vector4[ vertexCount ];
                Vector4 lastValue = new Vector4( 0f, 0f, 0f, 1f );

                for ( int i = 0; i < vertexCount; i++ )
                {
                    _prevVerticesAsTangets[ i ] = lastValue;
                }
            }

            // copy previous frame's vertex information
            for ( int i = 0; i < vertexCount; i++ )
            {
                CopyVertex( ref _prevVerticesAsTangets[ i ], ref _prevVertices[ i ]);
            }

            // overwrite tangents with backbuffered verts
            _frozenMesh.tangents = _prevVerticesAsTangets;
        }
        else
        {
            // Every material slot gets the capture material, keeping the slot count. The originals
            // are saved so PostMotionRender can restore them.
            _oldMaterials = _renderer.sharedMaterials;
            Material[] velocityMaterials = new Material[ _oldMaterials.Length ];
            for ( int i = 0; i < velocityMaterials.Length; i++ )
            {
                velocityMaterials[ i ] = _velocityCaptureMaterial;
            }
            _renderer.sharedMaterials = velocityMaterials;
        }

        _firstTime = false;
    }

    public void PostMotionRender()
    {
        // save off the frame information
        _prevM = _transform.localToWorldMatrix;

        // restore old render state
        if ( _skinning )
        {
            // The baked vertices of this frame become the previous vertices for the next one.
            _prevVertices = _frozenMesh.vertices;

            _renderer.enabled = true;
            _frozenRenderer.enabled = false;
        }
        else
        {
            _renderer.sharedMaterials = _oldMaterials;
        }
    }

    /// <summary>
    /// Copies xyz only, leaving dst.w as it was.
    /// </summary>
    void CopyVertex( ref Vector4 dst, ref Vector3 src )
    {
        dst.x = src.x;
        dst.y = src.y;
        dst.z = src.z;
    }
}
