/*
 * Drives the visual model of an AI tank. It rotates the turret, barrel and turreted machine gun
 * toward targets, turns the steering controls, forwards track and shot animations, shows a freeze
 * shader effect, and aligns the hull to the ground by raycasting four corner probes.
 * InitByParameters must run first to find transforms and build the collider list; Init then places
 * the tank and force-aligns it. Each LateUpdate advances the active timed rotation, calls the
 * stored end delegate when it finishes, applies steering and driving animation, and smooths
 * alignment while aligning is on. While frozen, LateUpdate does nothing until EndFreeze is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITankModel : AIModel, ITankModel
{
    /// <summary>
    /// Only the two tower states and the machine-gun state animate in UpdateRotation. Idle and any
    /// other value fall to the default branch, which holds the turret at its target rotation.
    /// </summary>
    private enum TankModelState
    {
        TankModelIdle = 0,
        TankModelRotatingMachinegunToTarget = 1,	// вращение пулемета у танка
        TankModelRotateTowerToTarget = 2,
        TankModelRotatingTowerToFixTarget = 3,
        TankModelRotateTowerToIdentity = 4,
    }

	/// <summary>
	/// Callback for the current timed rotation. Each Do... call replaces it, and it is invoked
	/// once, when the rotation's time runs out.
	/// </summary>
	private AIModel.AIAnimationEndedDelegate _onEndDelegate;
	public VehicleParameters.VehicleModelParameters vehicleModelParameters;

	private TankModelBarrelAndTower _barrelAndTower = new TankModelBarrelAndTower();
	private TankAnimations _animations = new TankAnimations();

	/// <summary>
	/// Elapsed seconds of the current rotation; divided by _workTime it gives the lerp factor.
	/// </summary>
	private float _currentTime;
	private float _workTime;

	/// <summary>
	/// Colliders created from box meshes in InitByParameters; SwitchCollider toggles them, so it
	/// needs this list built first.
	/// </summary>
	private List<GameObject> _colliders;

	private TankModelState _state;
	private Vector3 _rotationAimTarget;

	public Vector3 ForwardTurret = Vector3.forward;

	/// <summary>
	/// Degrees about local Z, added on top of each steering control's base rotation every
	/// LateUpdate.
	/// </summary>
	private float _steeringAngle;

	/// <summary>
	/// Parallel to _steeringControls: index i holds the local rotation that control had at init.
	/// </summary>
	private List<Quaternion> _baseRotationSteeringControls;
	private List<Transform> _steeringControls;

	// Turreted machinegun rotation
	private Transform _machinegunHor;
	private Transform _machinegunVer;

	private Quaternion _startMachinegunHorRotation;
	private Quaternion _startMachinegunVerRotation;

	private Quaternion _targetMachinegunHorRotation;
	private Quaternion _targetMachinegunVerRotation;

	/// <summary>
	/// While true, LateUpdate returns immediately, so rotation, steering, driving animation and
	/// alignment all pause.
	/// </summary>
	private bool _freezed = false;


	/////////////////////	Aligning	////////////////////
	[System.NonSerialized]
	public bool UseAlign = true;
	private Quaternion _baseRotation;
	private bool _aligning = false;
	/// <summary>
	/// Caps the vertical spring offset used in TankAligning to plus or minus 0.4.
	/// </summary>
	private float _maxDeltaSpring = 0.4f;
	private float _deltaSpring;
	/// <summary>
	/// Roll and pitch smoothing: acceleration in degrees per second squared and a base speed cap,
	/// both scaled in CalculateDeltaAlign.
	/// </summary>
	private float AccAlignRoll = 200f;
	private float currentSpeedAlignRoll = 0f;
	private float MaxSpeedAlignRoll = 25;

	private float AccAlignPitch = 200f;
	private float currentSpeedAlignPitch = 0f;
	private float MaxSpeedAlignPitch = 25;

	/// <summary>
	/// Last aligned world position; its y is the height the probe rays start from on the next step.
	/// </summary>
	private Vector3 _oldPosition;
	/// <summary>
	/// Current applied roll (_oldAngle1) and pitch (_oldAngle2) in degrees.
	/// </summary>
	private float _oldAngle1;
	private float _oldAngle2;
	/// <summary>
	/// Local probe offsets at the four hull corners, one unit sideways and 1.3 along the length.
	/// The slot order matters to TankAligning's triangle logic.
	/// </summary>
	public Vector3[] alignPoints = new Vector3[] {
		new Vector3(1,0, 1.3f),
		new Vector3(-1,0, 1.3f),
		new Vector3(-1,0, -1.3f),
		new Vector3(1,0, -1.3f),
		};
	/// <summary>
	/// Last ground height hit by each probe, so the next ray starts above whichever is higher.
	/// </summary>
	private float[] alignZOldPoints = new float[4];
	///////////////////////// Public methods. //////////////////////////////

	public GameObject GetDestroyedModel()
	{
		return DestroyedModel;
	}

	public Transform BarrelTransform
	{
		get { return _barrelAndTower.BarrelTransform; }
	}

	public bool Aligning
	{
		get { return _aligning; }
	}

	public void EnableAligning()
	{
		// Resetting the baseline to the current position keeps the first smoothed step from
		// jumping.
		_oldPosition = _transform.position; 
		_aligning = true;
	}

	public void InitByParameters()
	{
		_animations.Init(_transform, vehicleModelParameters);

		// Only controls that are actually found are added, and both lists are created lazily. With
		// none found they stay null, which LateUpdate checks for.
		for (int i = 0; i < vehicleModelParameters.SteeringControls.Count; i++)
		{
			Transform transformControl = Utils.FindTransform(_transform, vehicleModelParameters.SteeringControls[i]);
			if (transformControl != null)
			{
                if (_steeringControls == null)
			    {
				    _steeringControls = new List<Transform>();
				    
			    }

                if (_baseRotationSteeringControls == null)
                {
                    _baseRotationSteeringControls = new List<Quaternion>();
                }
			    _steeringControls.Add(transformControl);
                _baseRotationSteeringControls.Add(transformControl.localRotation);
			}
		}
		
		_barrelAndTower.Find(_transform, vehicleModelParameters.TurretName, vehicleModelParameters.BarrelName);

		_machinegunHor = Utils.FindTransform(_transform, vehicleModelParameters.MachinegunHorTransformName);
		_machinegunVer = Utils.FindTransform(_transform, vehicleModelParameters.MachinegunVertTransformName);
		/////////////////////////////////////////////

		_state = TankModelState.TankModelIdle;
		_onEndDelegate = null;

		_colliders = new List<GameObject>();
		// Each generated collider object is appended to _colliders.
		LevelBuilderUtility.ReplaceBoxMeshesWithColliders(_transform, _colliders);
		_barrelAndTower.StoreRotationsToTarget();

		// Captured after the model is set up; every alignment rotation is composed on top of this
		// base.
		_baseRotation = _model.transform.localRotation;
	}

	public void Init ()
	{
		_model.transform.localPosition = Vector3.zero;
		_oldPosition = _transform.position;
		_oldAngle1 = 0;
		_oldAngle2 = 0;
		_aligning = false;
		SwitchCollider(true);
		// A forced pass snaps height and angles to the ground without smoothing, and it runs even
		// though _aligning was just cleared.
		TankAligning(true);
	}

	protected override void SwitchCollider(bool enable)
	{
		foreach (var item in _colliders)
		{
			Utils.SetEnableGameObjectColliders(item, enable);
		}
	}

	public void DisableColliders()
	{
		SwitchCollider(false);
	}

	////////////////////////// Private and protected methods. ////////////////////////////
	protected virtual void Start()
	{
		// Includes inactive children, and every collider gets a RootResponder pointing at this
		// tank's root object.
		Collider[] colliders = this.GetComponentsInChildren<Collider>(true);
		RootResponder rootReposonder = null;
		foreach (var item in colliders)
		{
			rootReposonder = item.gameObject.AddComponent<RootResponder>();
			rootReposonder.RootObject = gameObject;
		}
		// Responsible for applying collider layer to the tank
		AIBehaviour behaviour = GetComponent<AIBehaviour>();
		if(behaviour != null)
		{
			this.ApplyLayer(behaviour.Ally ? Const.AllyLayer : Const.EnemyTankLayer);
		}

		if (RenderManager.Exists && RenderManager.Instance.VertexLightingIsActive)
		{
			VertexLightSync vertexLightSync = gameObject.AddComponent<VertexLightSync>();
			vertexLightSync.Cache();
		}
	}

	protected virtual void LateUpdate()
	{
		if (_freezed)
			return;

		UpdateRotation();
        if((_steeringControls != null) && (_baseRotationSteeringControls != null)) 
        {
             for (int i = 0; i < _steeringControls.Count && i < _baseRotationSteeringControls.Count; i++)
             {
                 // Each control's rotation is its stored base rotation turned by the steering
                 // angle about local forward.
                 _steeringControls[i].localRotation = _baseRotationSteeringControls[i] * Quaternion.AngleAxis(_steeringAngle, Vector3.forward);
             }
        }
		_animations.UpdateDriving();
		
		TankAligning(false);
	}

	private void UpdateRotation()
	{
		// Progress is _currentTime over _workTime, clamped to 1. With _workTime 2 s and 0.5 s
		// elapsed, the factor is 0.25. A _workTime of 0 or less finishes at once with factor 0.
		_currentTime += Time.deltaTime;
		float angle = 0;
		bool isTimeFinished = false;
		if (_workTime > 0)
		{
			angle = _currentTime / _workTime;
			if (angle >= 1)
			{
				angle = 1;
				isTimeFinished = true;
			}
			else
				UpdateTowerLookAtTarget();
		}
		else isTimeFinished = true;
		switch (_state)
		{
			case TankModelState.TankModelRotateTowerToTarget:
			case TankModelState.TankModelRotateTowerToIdentity:
				_barrelAndTower.LerpRotations(angle);
				// The state is set to idle before the delegate runs, so a delegate that starts a
				// new rotation is not overwritten. The delegate is called without a null check.
				if (isTimeFinished == true)
				{
					_state = TankModelState.TankModelIdle;
					_onEndDelegate();
				}
				break;
			case TankModelState.TankModelRotatingMachinegunToTarget:
				_machinegunHor.localRotation = Quaternion.Lerp(_startMachinegunHorRotation, _targetMachinegunHorRotation, angle);
				_machinegunVer.localRotation = Quaternion.Lerp(_startMachinegunVerRotation, _targetMachinegunVerRotation, angle);
				if (isTimeFinished == true)
				{
					_state = TankModelState.TankModelIdle;
					_onEndDelegate();
				}
				// While the machine gun turns, the turret is held at its target rotation.
				_barrelAndTower.SetRotationsToTarget();
				break;
			default:
				_barrelAndTower.SetRotationsToTarget();
				break;
		}
	}

	private void TankAligning(bool force)
	{
		// With force false this runs only after EnableAligning.
		if (_aligning == false && force == false)
			return;
		
		Vector3[] points = new Vector3[3];
		RaycastHit hit;
		// Rays ignore units, the player, tagging and destructible layers, so they hit only the
		// remaining ground geometry.
		int mask = ~(1 << Const.EnemyLayer) & ~(1 << Const.AllyLayer) & ~(1 << Const.EnemyTankLayer) & 
				   ~(1 << Const.TaggingLayer) & ~(1 << Const.DestructibleObjectLayer) & ~(1 << Const.PlayerLayer);
		float minDist = Mathf.Infinity;
		int minDistId = -1;
		
		int defaultIds = 0;
		for (int i = 0; i < alignPoints.Length; i++)
		{
			Vector3 point = Vector3.zero;
			// Each probe starts at the current x and z and the previous aligned height, plus the
			// corner offset rotated and scaled into world space.
			point.Set(_transform.position.x, _oldPosition.y, _transform.position.z);
			point += _transform.localToWorldMatrix.MultiplyVector(alignPoints[i]);
			// Starting 1.5 above the higher of the last hit and the computed point lets the
			// 20-unit downward ray clear a step up.
			point.y = Mathf.Max(alignZOldPoints[i], point.y) + 1.5f;
			
			if (Physics.Raycast(point, Vector3.down, out hit, 20, mask))
			{
				// The first three hits fill points[0..2], and minDist and minDistId follow the
				// longest of those rays. The fourth corner's hit, if shorter, overwrites that
				// slot. Otherwise minDistId becomes 3 and the first three are kept.
				if (i < 3 || minDist > hit.distance)
				{
					if (hit.distance > minDist || minDistId == -1)
					{
						minDist = hit.distance;
						minDistId = minDistId == -1 ? 0 : i;
					}

					if (i == 3)
					{
						points[minDistId] = hit.point;
					}
					else
					{
						points[i] = hit.point;
					}
				}
				else
				{
					minDistId = i;
				}

				alignZOldPoints[i] = hit.point.y;
			}
			else defaultIds++;
		}

		// If two or more probes miss, the tank keeps its previous pose; one miss is tolerated.
		if(defaultIds > 1 || alignPoints.Length == 0)
			return;
		
		Vector3 normal = Vector3.up;

		// The operand order is chosen per slot layout so the normal faces up. On flat ground at
		// unit scale every branch yields (0, 5.2, 0).
		if (minDistId == 1)
		{
			normal = Vector3.Cross(points[1] - points[2], points[1] - points[0]);
		}
		else
		{
			normal = Vector3.Cross(points[1] - points[0], points[1] - points[2]);
		}

		Vector3 newPoint = Vector3.zero;
		
		// Each branch takes the two slots holding opposite corners, so newPoint is the ground
		// midpoint of a diagonal, the footprint centre.
		if( minDistId == 0 )
		{
			newPoint = (points[0] + points[1]) * 0.5f;
		}
		else if( minDistId == 1 || minDistId == 3)
		{
			newPoint = (points[0] + points[2]) * 0.5f;
		}
		else
		{
			newPoint = (points[1] + points[2]) * 0.5f;
		}

		// Spring example: old y 10, ground 9, spring 0. The first frame keeps y at 10 with the
		// spring at 0.4. The next frame the spring decays to 0.32, so the target is 9.68 and the
		// smoothed y becomes 9.84. The tank sinks gradually instead of dropping.
		_deltaSpring = Mathf.Lerp(_deltaSpring, 0, 0.2f);
		
		float dy = _oldPosition.y - newPoint.y;
		float dif = dy - _deltaSpring;
		
		_deltaSpring = Mathf.Abs(dif) > _maxDeltaSpring ? Mathf.Sign(dif)*_maxDeltaSpring : dif;
		
		newPoint.Set( newPoint.x, newPoint.y + dif, newPoint.z );
		
		// A forced pass takes the new height directly; otherwise y moves halfway toward it each
		// frame.
		_oldPosition.Set( newPoint.x, 
		         force? newPoint.y : Mathf.Lerp( _oldPosition.y, newPoint.y, 0.5f), 
		         newPoint.z );
		
		_transform.position = _oldPosition;

		// Roll and pitch come from the arcsine of the normal's component along the hull's right
		// and forward axes. On flat ground both are 0.
		float poralAngle = -Mathf.Asin(Vector3.Dot(_transform.right, normal.normalized)) * Mathf.Rad2Deg;
		float deltaAlign1 = CalculateDeltaAlign(ref currentSpeedAlignRoll, MaxSpeedAlignRoll, AccAlignRoll,
			poralAngle - _oldAngle1);
		_oldAngle1 = force ? poralAngle : _oldAngle1 + deltaAlign1;
		float porlAngle2 = Mathf.Asin(Vector3.Dot(_transform.forward, normal.normalized)) * Mathf.Rad2Deg;
		float deltaAlign2 = CalculateDeltaAlign(ref currentSpeedAlignPitch, MaxSpeedAlignPitch, AccAlignPitch,
			porlAngle2 - _oldAngle2);
		_oldAngle2 = force ? porlAngle2 : _oldAngle2 + deltaAlign2;

		if (_model != null)
		{
			// Roll about local Z, then pitch about local X, applied on top of the base rotation to
			// the child model only, not the root transform.
			Quaternion newRotation =
				Quaternion.AngleAxis(_oldAngle1, Vector3.forward) *
				Quaternion.AngleAxis(_oldAngle2, Vector3.right) * _baseRotation;
			_model.transform.localRotation = newRotation;
		}
	}

	private float CalculateDeltaAlign(ref float curSpeedAlign, float maxSpeedAlign, float accAlign, float dir)
	{
		// Fetched on every call, so an AITankBehaviour_Wrapper must be on the same object.
		AITankBehaviour_Wrapper body = GetComponent<AITankBehaviour_Wrapper>();
		float speedFactor = Mathf.Clamp(body.vehicleParameters.Speed / 2, 1, 10000);
		speedFactor *= speedFactor;

		// The speed cap below is multiplied by (Speed/2)², clamped to at least 1. Speed 6 gives 9.
		curSpeedAlign = curSpeedAlign + accAlign * Time.deltaTime * Mathf.Sign(dir);

		// The cap also scales with half the remaining angle. A base of 25, factor 9 and a 4-degree
		// error give 450 degrees per second.
		maxSpeedAlign *= speedFactor;
		maxSpeedAlign *= Mathf.Abs(dir / 2);
		curSpeedAlign = Mathf.Abs(curSpeedAlign) > maxSpeedAlign ? Mathf.Sign(curSpeedAlign) * maxSpeedAlign : curSpeedAlign;

		float deltaAlign = curSpeedAlign * Time.deltaTime;
		// The step is clamped so it never overshoots the remaining angle in either direction.
		deltaAlign = dir > 0 ? deltaAlign > dir ? dir : deltaAlign : deltaAlign < dir ? dir : deltaAlign;

		return deltaAlign;
	}
	////////////////////////////////////////////
	public Vector3 GetPosition()
	{
		// Falls back to the origin and identity when there is no model.
		if(_model == null)
		{
			return Vector3.zero;
		}
		return _model.transform.position;
	}

	public Quaternion GetRotation()
	{
		if(_model == null)
		{
			return Quaternion.identity;
		}
		return _model.transform.rotation;
	}


	protected override void ConstructCollider ()
	{
		// Must be empty method!!!
	}

	// ITankModel implementing section.
	public Transform MachinegunTransform
	{
		// Returns the vertical machine-gun pivot, which is the one that ends up aimed.
		get { return _machinegunVer; }
	}

	/// <summary>
	/// Performing animation of tower state transition.
	/// </summary>
	public void DoTowerIdle(AIModel.AIAnimationEndedDelegate onEndDelegate)
	{
		// The duration comes from SpeedRotationIdleYaw; LateUpdate then interpolates and calls
		// onEndDelegate when it finishes.
		_onEndDelegate = onEndDelegate;
        _state = TankModelState.TankModelRotateTowerToIdentity;

		_barrelAndTower.StoreRotationsToStart();

		_currentTime = 0;
		_workTime = _barrelAndTower.CalculateWorkTime(vehicleModelParameters.SpeedRotationIdleYaw);
	}

	public void AddTowerYawAngle(float angle)
	{
		// Transform.Rotate defaults to self space, so this turns about the tower's own up axis.
		_barrelAndTower.TowerTransform.Rotate(Vector3.up, angle);
	}

	public void DoTowerLookAtTarget(Vector3 target, AIModel.AIAnimationEndedDelegate onEndDelegate)
	{
		// A time of -1 means no limit, so the default yaw speed sets the duration.
		DoTowerLookAtTarget(target, -1, onEndDelegate);
	}

	private void UpdateTowerLookAtTarget()
	{
		if(_state != TankModelState.TankModelRotateTowerToTarget)
			return;

		_barrelAndTower.UpdateTowerLookAtTarget(_rotationAimTarget);
	}

	public void DoTowerLookAtTarget(Vector3 target, float time, AIModel.AIAnimationEndedDelegate onEndDelegate)
	{
		_onEndDelegate = onEndDelegate;
        _state = TankModelState.TankModelRotateTowerToTarget;

		_rotationAimTarget = target;
		_barrelAndTower.DoTowerLookAtTarget (target);

		_currentTime = 0;
		if (time > 0)
		{
            _workTime = _barrelAndTower.CalculateWorkTime(vehicleModelParameters.SpeedRotationYaw);
            // Only when the default speed would take longer than the limit is the duration
            // recomputed. The ref overload receives the shared parameter field, not a copy.
            if (_workTime > time)
            {
                _workTime = _barrelAndTower.CalculateWorkTime(ref vehicleModelParameters.SpeedRotationYaw, time);
            }
        }
        else _workTime = _barrelAndTower.CalculateWorkTime(vehicleModelParameters.SpeedRotationYaw);
	}

	public void DoMachinegunLookAtTarget(Vector3 target, AIModel.AIAnimationEndedDelegate onEndDelegate)
	{
		// Returns without setting state or calling the delegate when either pivot is missing.
		if(_machinegunHor == null || _machinegunVer == null)
			return;


		_onEndDelegate = onEndDelegate;
		_state = TankModelState.TankModelRotatingMachinegunToTarget;
		
		_rotationAimTarget = target;
		
		Vector3 horDiff = _machinegunHor.forward;
		horDiff.y = 0;
		
		Vector3 targetHorDiff = (_rotationAimTarget - _machinegunHor.position);
		targetHorDiff.y = 0;
		
		// A signed angle from the parent's right axis in the horizontal plane. A target along
		// parent.right gives 0; one straight along parent.forward gives -90.
		float targetHorAngle = ((Vector3.Dot(_machinegunHor.parent.forward, targetHorDiff) < 0)?1:-1) * (Vector3.Angle(_machinegunHor.parent.right, targetHorDiff));
		
		_targetMachinegunHorRotation = Quaternion.AngleAxis(targetHorAngle, _machinegunHor.parent.up);
		_startMachinegunHorRotation = _machinegunHor.localRotation;
		
		horDiff = _rotationAimTarget - _machinegunHor.position;
		
		// The elevation is the angle between the full and flattened target directions, negative
		// when the target lies below the parent's up side.
		float targetVertAngle = Vector3.Angle(horDiff, targetHorDiff) * (Vector3.Dot(horDiff, _machinegunHor.parent.up) < 0 ? -1 : 1);
		
		_targetMachinegunVerRotation = Quaternion.AngleAxis(targetVertAngle, _machinegunHor.parent.forward);
		_startMachinegunVerRotation = _machinegunVer.localRotation;
		
		
		_currentTime = 0;
		// Duration uses only the horizontal angle: 90 degrees at 45 degrees per second takes 2 s.
		_workTime = Mathf.Abs(targetHorAngle) / vehicleModelParameters.MachinegunRotationSpeed;
	}

	public void StopAll()
	{
        // Only the state is reset; a pending end delegate is not called.
        _state = TankModelState.TankModelIdle;
	}

	IEnumerator ShowFreezeReaction()
	{
		// Renderer.material returns a per-renderer instance, so the ice keywords and values change
		// only this tank's materials.
		_freezed = true;
		List<Material> objectsThatShowFreeze = new List<Material>();
		foreach(Renderer rend in GetComponentsInChildren<Renderer>())
		{
			if(rend.material != null && rend.material.HasProperty("_IceAmount"))
			{
				objectsThatShowFreeze.Add(rend.material);
				List<string> materialKeywords = new List<string>(rend.material.shaderKeywords);
				materialKeywords.Add("ICE_ENABLED");
				materialKeywords.Remove("ICE_DISABLED");
				rend.material.shaderKeywords = materialKeywords.ToArray();
			}
		}

		float freezeAmount = 0;
		float FREEZE_SPEED = 3; //1 == same speed as setting in freeze behaviour to freeze a tank
		// At speed 3 the ramp takes about a third of a second. The value written is squared, so
		// halfway through, 0.25 is shown.
		while(freezeAmount < 1f)
		{
			freezeAmount += Time.deltaTime * FREEZE_SPEED;
			foreach(Material mat in objectsThatShowFreeze)
			{
				if(mat != null)
				{
					mat.SetFloat("_IceAmount", freezeAmount * freezeAmount);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		// Holds full ice until EndFreeze clears the flag, polling every 0.1 s.
		while(_freezed)
		{
			yield return new WaitForSeconds(0.1f);
		}

		while(freezeAmount > 0f)
		{
			freezeAmount -= Time.deltaTime * FREEZE_SPEED;
			foreach(Material mat in objectsThatShowFreeze)
			{
				if(mat != null)
				{
					mat.SetFloat("_IceAmount", freezeAmount * freezeAmount);
				}
			}
			yield return new WaitForEndOfFrame();
		}

		// After the ramp down, the ice keyword is swapped back to the disabled one on every
		// collected material.
		foreach(Material mat in objectsThatShowFreeze)
		{
			if(mat != null)
			{
				List<string> materialKeywords = new List<string>(mat.shaderKeywords);
				materialKeywords.Remove("ICE_ENABLED");
				materialKeywords.Add("ICE_DISABLED");
				mat.shaderKeywords = materialKeywords.ToArray();
			}
		}
		objectsThatShowFreeze = null;
		_freezed = false;
	}

	public void StartFreeze()
	{
		StartCoroutine(ShowFreezeReaction());
		// Freezing also stops both track animations.
		SetTrackSpeed(0f, 0f);
	}

	public void EndFreeze()
	{
		_freezed = false;
	}

	public void SetTrackSpeed(float speedLeftTrack, float speedRightTrack)
	{
		_animations.SetTrackSpeed(speedLeftTrack, speedRightTrack);
	}

	public void DoShotGun()
	{
		// The shot animation receives the tower's target angle.
		_animations.DoShotGun(_barrelAndTower.GetTargetAngle());
	}

	public void DoStartMove()
	{
		_animations.DoStartMove();
	}

	public void DoEndMove()
	{
		_animations.DoEndMove();
	}

	public void DoIdle()
	{
	}

	public bool MachinegunLackTarget( Vector3 target )
	{
		// Reports no coverage when the gun pivot or the parameters are missing.
		if(_machinegunHor == null || vehicleModelParameters == null)
		{
			return true;
		}
		Vector3 diff = target - _machinegunHor.position;
		diff.y = 0;
		
		
		// The horizontal angle from the gun's right axis is compared with the limit: with a limit
		// of 60, a target 70 degrees off returns true.
		float angle = Vector3.Angle(_machinegunHor.right, diff);
		return angle > vehicleModelParameters.MaxMachinegunRotationAngle;
	}

	public bool TankLackTarget( Vector3 target, float angle )
	{
		// The height difference is ignored; only the horizontal angle from the hull's forward axis
		// counts.
		Vector3 diff = target - _transform.position;
		diff.y = 0;
		float angTarget = Vector3.Angle( _transform.forward, diff );
		return Mathf.Abs(angTarget) > angle;
	}

	public void SetSteeringWheelAngle(float lastAngle)
	{
		_steeringAngle = lastAngle;
	}
}
