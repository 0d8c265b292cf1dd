/*
 * Drives the main camera each LateUpdate by following a bound CameraParameters, where a position
 * transform and an optional look target set the pose. When the binding changes it blends from the
 * previous pose over TimeInterpolate seconds, either by lerping between poses or by shrinking a
 * stored offset to zero, and it blends field of view the same way using the phone or tablet value.
 * Awake caches the camera and either tears down post-processing or resets it, based on quality
 * settings. Init then sets cull distances, adds a CameraSway effect and a black background, and
 * bindings snap instead of blending until FinishInit is called. Each frame the registered
 * ICameraBaseEffect instances are reduced to a single offset and rotation, which are applied after
 * the pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

// Camera root
[RequireComponent(typeof(Camera))]
public class CameraRoot : SingletonMonoBehaviour<CameraRoot>
{
	/// <summary>
	/// A camera binding: BindPositionTransform supplies the position, BindTargetTransform (if set)
	/// is the look-at point, and TimeInterpolate is the blend length in seconds; interpolateType
	/// and the deltas are not serialized, so InitForTransition is where they get set.
	/// </summary>
	[Serializable]
	public class CameraParameters
	{
		[NonSerialized]
		public InterpolateType interpolateType;
		
		public Transform BindPositionTransform;
		public Transform BindTargetTransform;
		public float TimeInterpolate;
		
		[NonSerialized]
		public Vector3 deltaPosition;
		[NonSerialized]
		public Quaternion deltaRotation;
		
		/// <summary>
		/// Binds to a preview dummy with no separate target; for LineMove it stores the camera's
		/// current offset from the dummy, so LateUpdate starts at dummy + delta, which is the
		/// camera's own position, and slides to the dummy as the delta shrinks. Requires a
		/// CameraRoot instance.
		/// </summary>
		public void InitForTransition( GameObject cameraPreviewDummy, float timeInterpolate, InterpolateType type )
		{
			BindTargetTransform = null;
			BindPositionTransform = cameraPreviewDummy.transform;
			TimeInterpolate = timeInterpolate;
			interpolateType = type;
			
			if( type == InterpolateType.LineMove )
			{
				deltaPosition = SingletonMonoBehaviour<CameraRoot>.Instance._cachedTransform.position - BindPositionTransform.position;
				deltaRotation = Quaternion.FromToRotation( SingletonMonoBehaviour<CameraRoot>.Instance._cachedTransform.forward, BindPositionTransform.forward );
			}
		}
	}
	
	/// <summary>
	/// Phone and tablet FOVs are chosen by CurrentScreenSizeType; the zoomed values are the far
	/// ends of the zoom lerp in BindCameraFOV.
	/// </summary>
	[Serializable]
	public class CameraFovParameters
	{
		public float PhoneFOV;
		public float TabletFOV;

		public float PhoneZoomedFOV;
		public float TabletZoomedFOV;

		public float TimeInterpolate;
		public float MinZoomNumber;
		public float MaxZoomNumber;
		
		public CameraFovParameters() { }
		
		/// <summary>
		/// Copies every field into a new instance; since bindings are compared by reference, a copy
		/// always counts as a new binding.
		/// </summary>
		public CameraFovParameters( CameraFovParameters other )
		{
			PhoneFOV = other.PhoneFOV;
			TabletFOV = other.TabletFOV;
			PhoneZoomedFOV = other.PhoneZoomedFOV;
			TabletZoomedFOV = other.TabletZoomedFOV;
			TimeInterpolate = other.TimeInterpolate;
			MinZoomNumber = other.MinZoomNumber;
			MaxZoomNumber = other.MaxZoomNumber;
		}
	}
	
	
	/// <summary>
	/// The sway.
	/// </summary>
	public static float Sway
	{
		get 
		{
			// _cameraSway is only assigned in Init, so this needs Init to have run.
			return Instance._cameraSway.Sway;
		}
		
		set
		{
			Instance._cameraSway.Sway = value;
		}
	}
	
	public static float DefaultSway
	{
		get
		{
			return Instance._cameraSway.DefaultSway;
		}
	}
	
	public static float DefaultFOV
	{
		get
		{
			// Returns 35 on phone screens and 45 for any other screen type.
			if (NormandyQualityRenderSettings.CurrentScreenSizeType() == NormandyQualityRenderSettings.EScreenType.PhoneScreen)
			{
				return 35;
			}
			else
			{
				return 45;
			}
		}
	}
	
	/// <summary>
	/// Set and cleared by the BulletCameraStarted and BulletCameraFinished message handlers.
	/// </summary>
	bool	_bulletCameraInAction = false;
	
	/// <summary>
	/// The screen center ray.
	/// </summary>
	public static Ray ScreenCenterRay
	{
		get
		{
			return new Ray( Instance._cachedTransform.position, Instance._cachedTransform.forward );
		}
	}
	
	/// <summary>
	/// The fov.
	/// </summary>
	public static float Fov
	{
		get
		{
			// Returns 0 instead of touching Instance when no CameraRoot exists.
			return Exists ? Instance.camera.fieldOfView : 0;
		}
	}
	
	public static Camera UnityCamera
	{
		get
		{
			return Instance.camera;
		}
	}
	
	public static bool BulletCameraInAction
	{
		get
		{
			return Instance._bulletCameraInAction;
		}
	}
    /// <summary>
    /// Null when this object has no PostProcessManager or when post effects are turned off in
    /// quality settings.
    /// </summary>
    PostProcessManager _postProcessManager = null;
 
    // HELPERS
    #region Static helpers
    /// <summary>
    /// Sets the post effect settings.
    /// </summary>
    /// <param name='conf'>
    /// Conf.
    /// </param>
    public static bool EnablePostProcess(PostProcessConfiguration conf)
    {
        // Without an instance or manager this returns false and changes nothing; otherwise it
        // swaps the default configuration and enables the manager.
        if (Exists && Instance._postProcessManager)
        {
            Instance._postProcessManager.defaultConfiguration = conf;
            Instance._postProcessManager.enabled = true;
            return true;
        }
        return false;
	}
	
	public static PostProcessManager PostProcess
	{
		get
		{
			return Instance._postProcessManager;
		}
	}
	
	/// <summary>
	/// Returns a ray going from camera through a screen point.
	/// </summary>
	/// <param name='x'>
	/// X.
	/// </param>
	/// <param name='y'>
	/// Y.
	/// </param>
	public static Ray ScreenPointRay(float x, float y)
	{
		// z is 0, so x and y are plain pixel coordinates.
		return Instance.camera.ScreenPointToRay(new Vector3(x, y, 0));
	}
	
	public static Vector3 WorldToScreenPoint(Vector3 position)
	{
		return Instance.camera.WorldToScreenPoint(position);
	}
	
	public static void ClearBulletCamPostEffect()
	{
        // Only clears the static flag; the running effect is not stopped here.
        HitBlurPostEffect.BulletCam = false;
	}
	
	public static void PlayBulletCamPostEffect()
	{
        // The flag is set even when no manager exists to play the effect.
        HitBlurPostEffect.BulletCam = true;
        if (Instance._postProcessManager)
            Instance._postProcessManager.PlayEffectIfExists(typeof(HitBlurPostEffect));
	}
	
	public static void EnableCustomSpecialEffect(Type specialEffect)
	{
		// Leaves bullet-cam mode before playing the given effect type.
		HitBlurPostEffect.BulletCam = false;
		
		if (Instance._postProcessManager)
        	Instance._postProcessManager.PlayEffectIfExists(specialEffect);
	}
	
	/// <summary>
	/// Clears the low health effect.
	/// </summary>
	public static void ClearLowHealthEffect()
	{
        if (Instance._postProcessManager)
            Instance._postProcessManager.StopEffectIfExists(typeof(LowHealthPostEffect));

	}
	
	/// <summary>
	/// Clear the hit effect.
	/// </summary>
	public static void ClearHitEffects()
	{
        if (Instance._postProcessManager)
            Instance._postProcessManager.StopEffectIfExists(typeof(HitBlurPostEffect));

	}
    #endregion
	
	#region Other Methods
	/// <summary>
	/// Replaces skybox clearing with a solid black background on the singleton's camera.
	/// </summary>
	void InitSkybox()
	{
		var instance = SingletonMonoBehaviour< CameraRoot>.Instance;
		instance._camera.clearFlags = CameraClearFlags.SolidColor;
		instance._camera.backgroundColor = Color.black;
	}
	#endregion
	#region UnityMethods
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		
		_camera = this.gameObject.camera;
		
		_cachedTransform = this.gameObject.transform;
		
		// The initial target sits one unit ahead, so the first binding blends its look target from
		// the current view direction.
		_currentCameraPosition = _cachedTransform.position;
		_currentCameraTarget = _cachedTransform.position + _cachedTransform.forward;
		
		_postProcessManager = GetComponent<PostProcessManager>();
        // When post effects are Off the manager is destroyed, so PostProcess returns null and
        // CameraPostRenderHook does nothing.
        if (_postProcessManager && NormandyQualityRenderSettings.PostEffectsSet == NormandyQualityRenderSettings.EPostEffectsSet.Off)
        {
			LevelBuilderUtility.DestroySafe(_postProcessManager);
			_postProcessManager = null;
        }
        else if (_postProcessManager)
        {
			// Every PostEffectSettings on the shared configuration starts disabled; OnDestroy
			// repeats the same reset.
			if( _postProcessManager.defaultConfiguration != null )
			{
				if( _postProcessManager.defaultConfiguration.SharedConfiguration != null )
				{
					PostEffectSettings[] s = _postProcessManager.defaultConfiguration.SharedConfiguration.GetComponents<PostEffectSettings>();
					foreach( var x in s )
					{
						x.enabled = false;
					}
				}
			}
			
			// Scale post processing resolution according to config settings
			if (NormandyQualityRenderSettings.ResolutionScale != 1f)
			{
				// Example: a 1920x1080 screen at scale 0.5 gives 960x540; the int casts truncate
				// any fraction.
				PostProcessManager.SetScreenSize( (int) (Screen.width * NormandyQualityRenderSettings.ResolutionScale) , 
				                                 (int) (Screen.height * NormandyQualityRenderSettings.ResolutionScale) );
			}
        }

		
		// The two handlers below keep _bulletCameraInAction in step with these messages.
		GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraStarted, this);
		GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraFinished, this);
	}

	void OnBulletCameraStarted()
	{
		_bulletCameraInAction = true;
	}
	
	void OnBulletCameraFinished()
	{
		_bulletCameraInAction = false;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( _postProcessManager )
		{
			if( _postProcessManager.defaultConfiguration != null )
			{
				if( _postProcessManager.defaultConfiguration.SharedConfiguration != null )
				{
					PostEffectSettings[] s = _postProcessManager.defaultConfiguration.SharedConfiguration.GetComponents<PostEffectSettings>();
					foreach( var x in s )
					{
						x.enabled = false;
					}
				}
			}
		}
		
		// Destroys the effect components, then removes the subscriptions made in Awake.
		ClearEffects();
		GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraStarted, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraFinished, this);
	}
	
    /// <summary>
    /// Initialize a new instance of the <see cref="CameraRoot"/> class.
    /// You must call Init after this, to conclude initialization.
    /// We need this because CurrentLevel (which inherits from camera) 
    /// cannot call Init. So CameraRoot has to present and be awake while 
    /// result in this case CurrentLevel gets initialized before CameraRoot.
    /// </summary>
    public void Init()
    {
		// All 32 layers cull at 300 units, measured spherically, while the far plane is 1500;
		// because every entry is nonzero, no layer falls back to the far plane.
		var farClipByLayer = new float[32];
		for (int i = 0; i < 32; ++i)
		{
			farClipByLayer[i] = 300;
		}

		this.camera.farClipPlane = 1500;
		this.camera.layerCullDistances = farClipByLayer;
		this.camera.layerCullSpherical = true;
		
		// Remove previous effects.
		ClearEffects();
		_cameraSway = this.gameObject.AddComponent<CameraSway>();
		
		_cameraEffects.Add(_cameraSway);
		InitSkybox();
        // Until FinishInit, BindCameraImpl and BindCameraFOVImpl snap instead of blending.
        _justInited = true;
    }
	
	/// <summary>
	/// Clears the effects.
	/// </summary>
	private void ClearEffects()
	{
		// Entries whose MonoBehaviour is already gone are skipped rather than destroyed, but the
		// list is cleared either way.
		foreach( ICameraBaseEffect x in _cameraEffects )
		{
			if( x.GetMonoBehaviour() == null )
			{
				continue;
			}
			x.SetEffectEnable(false);
			GameObject.Destroy(x.GetMonoBehaviour());
		}
		_cameraEffects.Clear();
	}
	
	/// <summary>
	/// Priority order: the explicit target, then 30 units ahead of the position transform, then 30
	/// units ahead of the camera itself.
	/// </summary>
	private Vector3 LookAtPoint()
	{
		if( _currentCameraParameters.BindTargetTransform != null )
		{
			return _currentCameraParameters.BindTargetTransform.position;
		}
		
		if( _currentCameraParameters.BindPositionTransform != null )
		{
			return _currentCameraParameters.BindPositionTransform.position + _currentCameraParameters.BindPositionTransform.forward * 30f;
		}
		
		return _cachedTransform.position + _cachedTransform.forward * 30f;
	}
	
	public static void BindCamera( CameraParameters cameraParameters, bool force )
	{
		SingletonMonoBehaviour<CameraRoot>.Instance.BindCameraImpl( cameraParameters, force );
	}
	
	private void BindCameraImpl( CameraParameters cameraParameters, bool force )
	{
		// The comparison is by reference, so rebinding the same instance does nothing unless force
		// is set.
		if( _currentCameraParameters == cameraParameters && !force )
		{
			return;
		}
		
		// The look target always blends from wherever it currently is, and the blend timer
		// restarts from zero.
		_prevCameraTarget = _currentCameraTarget;
		_interpolateCamera = !_justInited;
        _timeInterpolateCameraLeft = 0f;
		
		// Start position and rotation only advance if the outgoing binding had a position
		// transform; otherwise they keep earlier values, which for the first binding is
		// Vector3.zero and identity.
		if( _currentCameraParameters != null )
		{
			if( _currentCameraParameters.BindPositionTransform != null )
			{
				_prevCameraPosition = _currentCameraPosition;
				// We need to interpolate from the last raw rotation we ever got from camera parameters
				// NOTE!!!! Not the actual rotation set on the transform in case we play AI intro.
				_prevCameraLocalRotation = _currentCameraLocalRotation;
			}
		}
		
		_currentCameraParameters = cameraParameters;
	}
	
	public static void BindCameraFOV( CameraFovParameters cameraFovParameters, float zoom )
	{
		// Mathf.Lerp clamps zoom to 0..1; for example, TabletFOV 45, TabletZoomedFOV 25 and zoom
		// 0.5 give 35. Each call builds a new instance, so the binding is always applied.
		BindCameraFOV ( new CameraFovParameters()
		{
			TabletFOV = Mathf.Lerp( cameraFovParameters.TabletFOV, cameraFovParameters.TabletZoomedFOV, zoom ),
			PhoneFOV = Mathf.Lerp( cameraFovParameters.PhoneFOV, cameraFovParameters.PhoneZoomedFOV, zoom ),
            TimeInterpolate = cameraFovParameters.TimeInterpolate
		}, false );
	}
	
	public static void BindCameraFOV( CameraFovParameters cameraFovParameters, bool force )
	{
		SingletonMonoBehaviour<CameraRoot>.Instance.BindCameraFOVImpl( cameraFovParameters, force );
	}

	public static void FinishInit()
	{
		// Ends the snap-only phase started by Init.
		SingletonMonoBehaviour<CameraRoot>.Instance._justInited = false;
	}
	
	private void BindCameraFOVImpl( CameraFovParameters cameraFovParameters, bool force )
	{
		if( _currentCameraFovParameters == cameraFovParameters && !force )
		{
			return;
		}
		_interpolateCameraFov = false;
		
		var newFov = cameraFovParameters.PhoneFOV;
		if( NormandyQualityRenderSettings.CurrentScreenSizeType() == NormandyQualityRenderSettings.EScreenType.TabletScreen )
		{
			newFov = cameraFovParameters.TabletFOV;
		}
		
		// A blend only starts when the FOV actually changes, and it starts from the camera's
		// current FOV, so an interrupted blend continues from wherever it had reached.
		if( _camera.fieldOfView != newFov )
		{
			_interpolateCameraFov = !_justInited;
			_timeInterpolateFovLeft = 0;
			_prevCameraFov = _camera.fieldOfView;
		}
		
		_currentCameraFovParameters = cameraFovParameters;
	}
	
	private void UpdateSway()
	{
	}

	// Update the camera effects
	void UpdateCameraEffect()
	{
		// Reset every frame so that effects which have ended stop contributing.
		_cameraEffectOffset = Vector3.zero;
		_cameraEffectRotation = Quaternion.identity;
				
		// Effects do not add together: the longest offset and the largest-angle rotation win. For
		// example, offsets (0.1,0,0) and (0,0.3,0) give (0,0.3,0).
		for (int i = _cameraEffects.Count-1; i >= 0; i--)
		{
			// While control is disabled, only effects that report IgnoreDisabled contribute.
			if( !_enabled && !_cameraEffects[i].IgnoreDisabled() )
			{
				continue;
			}
			
			var offset = _cameraEffects[i].GetTransfomOffset();
			
			// It will compare vectors and select the one with the largest length.
			if (offset.sqrMagnitude > _cameraEffectOffset.sqrMagnitude)
			{
				_cameraEffectOffset = offset;
			}
			
			var rotation = _cameraEffects[i].GetTransfomRotation();
			
			// Like with position, it compares the quaternions and selects the largest one.
			if( Quaternion.Angle( rotation, Quaternion.identity ) > Quaternion.Angle( _cameraEffectRotation, Quaternion.identity ) )
			{
				_cameraEffectRotation = rotation;
			}
		}
	}
	
	public void LateUpdate()
	{
		// While paused the transform keeps its last pose, including the effect offset.
		if( GameplayTimeManager.IsGamePaused )
			return;
		
		if( !_enabled )
		{
			// This has to be updated before returning, otherwise sway effects do not apply.
			ApplyCameraEffect();
			return;
		}
		
		if( _currentCameraFovParameters != null )
		{
			// FOV keeps updating even when there is no position binding.
			InterpolateFov();
		}
		
		// Without a position binding, neither the pose nor the effects are applied.
		if( _currentCameraParameters == null || _currentCameraParameters.BindPositionTransform == null)
		{
			return;
		}
		
		
		if( _interpolateCamera )
		{
			// Despite its name, this counts elapsed seconds upward.
			_timeInterpolateCameraLeft += Time.deltaTime;
			if (_timeInterpolateCameraLeft <= _currentCameraParameters.TimeInterpolate)
			{
				// Example: with TimeInterpolate 2 and 0.5 s elapsed, sample is 0.25, so the camera
				// is a quarter of the way from the previous pose.
				if (_currentCameraParameters.interpolateType == InterpolateType.InterpolateTime)
				{
					// This is here so for any reason it wont NaN.
					float sample = 0;
					// With TimeInterpolate 0, any frame with nonzero deltaTime takes the snap
					// branch, and this guard covers a zero-length frame.
					if( _currentCameraParameters.TimeInterpolate > float.Epsilon )
					{
						sample = _timeInterpolateCameraLeft/_currentCameraParameters.TimeInterpolate;
					}
					
					_currentCameraPosition = Vector3.Lerp( _prevCameraPosition, _currentCameraParameters.BindPositionTransform.position, sample );
					_currentCameraLocalRotation = Quaternion.Lerp( _prevCameraLocalRotation, _currentCameraParameters.BindPositionTransform.localRotation, sample );
					_currentCameraTarget = Vector3.Lerp( _prevCameraTarget, LookAtPoint(), sample );
				}
				else
				{
					// This is here so for any reason it wont NaN.
					float sample = 0;
					if( _currentCameraParameters.TimeInterpolate > float.Epsilon )
					{
						sample = _timeInterpolateCameraLeft/_currentCameraParameters.TimeInterpolate;
					}
					                        
					// Follows the moving binding while the stored offset shrinks to zero.
					_currentCameraPosition = _currentCameraParameters.BindPositionTransform.position + Vector3.Lerp( _currentCameraParameters.deltaPosition, Vector3.zero, sample );
					_currentCameraLocalRotation = _currentCameraParameters.BindPositionTransform.rotation * Quaternion.Lerp( _currentCameraParameters.deltaRotation, Quaternion.identity, sample );
					_currentCameraTarget = Vector3.Lerp( _prevCameraTarget, LookAtPoint(), sample );
				}
			}
			else
			{
				// Once the blend ends, the camera snaps to the binding and later frames take the
				// plain follow branch.
				_currentCameraPosition = _currentCameraParameters.BindPositionTransform.position;
				_currentCameraLocalRotation = _currentCameraParameters.BindPositionTransform.localRotation;
				_currentCameraTarget = LookAtPoint();
				_interpolateCamera = false;
			}
			
		}
		else
		{
			_currentCameraPosition = _currentCameraParameters.BindPositionTransform.position;
			_currentCameraLocalRotation = _currentCameraParameters.BindPositionTransform.localRotation;
			_currentCameraTarget = LookAtPoint();
		}
		
		
		Vector3 resultPosition = _currentCameraPosition;
		
		_cachedTransform.position = resultPosition;
		// Orientation comes from LookAt; the rotation values computed above are only kept as the
		// start point for the next blend.
		_cachedTransform.LookAt( _currentCameraTarget );
		
		// NOTE: Apply any effect here if required such as sway quake etc.
		ApplyCameraEffect();
	}
	
	public void InterpolateFov()
	{
		float fov = _currentCameraFovParameters.PhoneFOV;
		if( NormandyQualityRenderSettings.CurrentScreenSizeType() == NormandyQualityRenderSettings.EScreenType.TabletScreen )
		{
			fov = _currentCameraFovParameters.TabletFOV;
		}
		
		if( _interpolateCameraFov )
		{
			_timeInterpolateFovLeft += Time.deltaTime;
			if (_timeInterpolateFovLeft <= _currentCameraFovParameters.TimeInterpolate)
			{
				// Interpolate in current time interpolate.
				
				// This is here so for any reason it wont NaN.
				float sample = 0;
				if( _currentCameraFovParameters.TimeInterpolate > float.Epsilon )
				{
					sample = _timeInterpolateFovLeft/_currentCameraFovParameters.TimeInterpolate;
				}
				
				// Example: from 45 to 35 over 1 s, at 0.5 s elapsed the FOV is 40.
				_currentCameraFov = Mathf.Lerp( _prevCameraFov, fov, sample );
            }
            else
            {
                // End of interpolation.
                _currentCameraFov = fov;
				_interpolateCameraFov = false;
			}
			
		}
		else
		{
			_currentCameraFov = fov;
		}
		
		_camera.fieldOfView = _currentCameraFov;
	}
	
	public void SetCameraData( Transform cameraBindPositionTransform, float cameraFOV )
	{
		// Rebinds with a zero-length blend only when the pose differs, so the camera snaps on the
		// next LateUpdate.
		if( _cachedTransform.position != cameraBindPositionTransform.position || _cachedTransform.rotation != cameraBindPositionTransform.rotation )
		{
			var cameraParams = new CameraParameters();
			cameraParams.BindPositionTransform = cameraBindPositionTransform;
			cameraParams.TimeInterpolate = 0;
			Instance.BindCameraImpl( cameraParams, true );
		}
		
		// Only apply if different
		if( _camera.fieldOfView != cameraFOV )
		{
			var fovParams = new CameraFovParameters();
			fovParams.TabletFOV = cameraFOV;
			fovParams.PhoneFOV = cameraFOV;
			fovParams.TimeInterpolate = 0;
			// force is false, but the fresh instance never matches the current binding, so it is
			// always applied.
			Instance.BindCameraFOVImpl( fovParams, false );
		}
	}
	
	public void ApplyCameraEffect()
	{
		// Update should not be called elsewhere
		UpdateCameraEffect();
		
		// Added on top of the pose set this frame.
		_cachedTransform.position += _cameraEffectOffset;
		_cachedTransform.rotation *= _cameraEffectRotation;
	}
	
	public static void AddCameraEffect( ICameraBaseEffect shake )
	{
		// This is important to avoid problems in destroy phases
		if (Exists && Instance._cameraEffects != null && Instance._cameraEffects.Count<5)
        	Instance._cameraEffects.Add( shake );
	}
	
	public static void RemoveCameraEffect( ICameraBaseEffect shake )
	{
		// This is important to avoid problems in destroy phases
		if ( Exists && Instance._cameraEffects != null && Instance._cameraEffects.Count > 0 )
		    Instance._cameraEffects.Remove( shake );
	}
	
	public static void SetControl( bool enable )
	{
		// When false, LateUpdate stops updating the pose and FOV but still applies effects.
		Instance._enabled = enable;
	}
	#endregion
	
    #region Private variables
    
	Camera _camera;
	
	Transform _cachedTransform;

    Vector3 _prevCameraPosition = Vector3.zero;
    Vector3 _currentCameraPosition = Vector3.zero;
	
	/// <summary>
	/// Local rotation from the binding, used as the start point when the next binding blends.
	/// </summary>
	Quaternion _prevCameraLocalRotation = Quaternion.identity;
	Quaternion _currentCameraLocalRotation = Quaternion.identity;
	
	Vector3 _prevCameraTarget = Vector3.zero;
	Vector3 _currentCameraTarget = Vector3.zero;
	
    CameraParameters _currentCameraParameters;
    CameraFovParameters _currentCameraFovParameters;
	
	bool _interpolateCamera;
	bool _interpolateCameraFov;
	
	/// <summary>
	/// Elapsed time for each blend, counting up from zero when the blend starts.
	/// </summary>
	float _timeInterpolateCameraLeft;
	float _timeInterpolateFovLeft;
	
	float _prevCameraFov;
	float _currentCameraFov;

    /// <summary>
    /// True between Init and FinishInit.
    /// </summary>
    bool _justInited;

	// My effects.
	List<ICameraBaseEffect> _cameraEffects = new List<ICameraBaseEffect>();
	/// <summary>
	/// The winning offset and rotation, recomputed by UpdateCameraEffect every frame.
	/// </summary>
	Vector3 _cameraEffectOffset = Vector3.zero;
	Quaternion _cameraEffectRotation = Quaternion.identity;
	CameraSway _cameraSway;
	bool _enabled = true;
	#endregion
	
	void OnDrawGizmos()
	{
		// The editor gizmo draws a 100-unit line along the view direction.
		if( SingletonMonoBehaviour< CameraRoot >.Instance == null )
		{
			return;
		}
		Gizmos.color = Color.blue;
		var ray = ScreenCenterRay;
		Gizmos.DrawLine( ray.origin, ray.origin + 100f * ray.direction );
	}
}
