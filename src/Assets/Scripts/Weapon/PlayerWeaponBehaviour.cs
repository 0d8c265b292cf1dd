/*
 * Drives the player's gun: it builds the weapon's effects and animation state, tracks aim and
 * spread each frame, and turns fire messages into shots. GameMessenger messages subscribed in
 * Awake call the OnPlayer handlers, which start and stop the shooting coroutine, reload the clip
 * and switch between scope and hip accuracy. Each shot casts a ray from the screen centre, spreads
 * one or more bullet rays around the aim point, applies recoil and damage bonuses, then hands off
 * to the base class. Update picks the enemy under the crosshair and keeps the spread angle and the
 * crosshair width current. Init must run before shooting, because it sets the dummies, effects and
 * spread that the shot path reads.
 */
#region using

using UnityEngine;
using System.Collections;
using System.Collections.Generic;


#endregion

public class PlayerWeaponBehaviour : BaseWeaponBehaviour
{
	#region Constants

	/// <summary>
	/// Wait added before the first shot of every fire press; automatic weapons add the delay sent
	/// with the start message on top of it.
	/// </summary>
	public const float FIRE_BUTTON_PRESS_DELAY = 0.01f;

	/// <summary>
	/// Distance of the second raycast
	/// </summary>
	private const float DEFAULT_TARGET_DISTANCE = 30.0f;

	#endregion
	
	#region Fields
	
	/// <summary>
	/// Set and cleared only by the scope enter and leave messages and reset by InitBase; it chooses
	/// between scope and hip accuracy and turns bullet spread off for weapons with a scope model.
	/// </summary>
	private bool _isPlayerInScope;
	/// <summary>
	/// Current cone half-angle in degrees; always clamped between the active accuracy's min and
	/// max, scaled by the camera zoom in ChangeSpreadAngle.
	/// </summary>
	private float _currentSpreadAngle;
	private PlayerAnimatedModel _playerAnimatedModel;
	/// <summary>
	/// Stays zero until Start fills it with the screen centre in pixels; CalculateShootingRectWidth
	/// measures from it.
	/// </summary>
	private Vector3 _screenCenter = Vector3.zero;

	/// <summary>
	/// Aim point of the latest shot; SingleShot writes it and SingleShootByRay reads it to point
	/// bullets from the fire dummy.
	/// </summary>
	protected Vector3 _shootPosition;

	#endregion

	public AIBehaviour CurrentEnemyTarget { get; protected set; }

	/// <summary>
	/// Distinct living enemies on the current blocking that the screen-centre ray crosses this
	/// frame, rebuilt in each Update.
	/// </summary>
	public List<AIBehaviour> AllEnemyTargets { get; protected set; }

	/// <summary>
	/// Holds the previous frame's AllEnemyTargets only while Update compares the two lists for
	/// rifles and machine guns; it is emptied again before Update returns.
	/// </summary>
	public List<AIBehaviour> LastAllEnemyTargets { get; protected set; }

	public bool IsPlayerShooting { get; protected set; }

	public GameObject ScopeModel { get; private set; }
	public GameObject CrosshairModel { get; private set; }

	/// <summary>
	/// Crosshair radius in screen pixels for the current spread, refreshed whenever the spread
	/// angle changes.
	/// </summary>
	public float ShootingRectGUIWidth { get; protected set; }

	/// <summary>
	/// World point the camera aims at: the hit point on the selected enemy, or a point 30 units
	/// along the screen-centre ray when no enemy is hit.
	/// </summary>
	public Vector3 cameraTargetPosition
	{
		get;
		protected set;
	}

	#region MonoBehaviour
	/// <summary>
	/// The eleven subscriptions here match the eleven removed in OnDestroy; keep both lists in step
	/// when adding a message.
	/// </summary>
	protected override void Awake()
	{
		AllEnemyTargets     = new List<AIBehaviour>();
		LastAllEnemyTargets = new List<AIBehaviour>();

		GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartShooting, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndShooting, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartCharging, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndCharging, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerBulletCompleteReloadWeapon, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerCompleteReloadWeapon, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerEnterScope, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerLeaveScope, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerExitCover, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartDistortWeapon, this);
	}

	public virtual void Init(BaseWeaponData weaponData)
	{
		WeaponData = weaponData;

		InitBase(WeaponData);

		// InitBase has just cleared the scope flag, so the spread starts at the hip accuracy
		// minimum.
		_currentSpreadAngle = GetWeaponAccuracy().spreadAngleMin;

		// Each dummy falls back to the weapon root, or to the fire dummy, when the model has no
		// child with the configured name.
		FireDummy           = Utils.FindTransform(gameObject.transform, WeaponData.FireDummyName) ?? transform;
		ShootingEffectDummy = Utils.FindTransform(gameObject.transform, WeaponData.ShootingEffectDummyName) ?? FireDummy;
		ExhaustDummy        = Utils.FindTransform(transform, WeaponData.ExhaustDummyName)      ?? transform;
		ExhaustEffectDummy  = Utils.FindTransform(transform, WeaponData.ExhaustEffectDummyName) ?? FireDummy;

		var muzzleFlashGo = ResourcesManager.LoadAndInstantiateAsset<GameObject>(WeaponData.MuzzleFlashModelPath);
		if (muzzleFlashGo != null)
		{
			_muzzleFlash = muzzleFlashGo.AddComponent<MuzzleFlash>();
			_muzzleFlash.BindTo(FireDummy);
			_muzzleFlash.transform.localScale = Vector3.one * WeaponData.MuzzleFlashScale;
		}

		LoadShootingEffect();

		// The exhaust effect is loaded only when the quality settings allow extra particle
		// effects; otherwise _exhaustEffect stays unset and the shot path skips it.
		if (NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)
		{
			var exhaustGo = ResourcesManager.LoadAndInstantiateAsset<GameObject>(WeaponData.ExhaustEffectModelPath);
			if (exhaustGo != null)
			{
				_exhaustEffect = exhaustGo.GetComponent<WeaponVisualEffect>();
				_exhaustEffect.Stop();
				_exhaustEffect.SetVisible(false);
				_exhaustEffect.BindTo(ExhaustEffectDummy);
			}
		}

		if (WeaponOwner == WeaponOwner.Player) gameObject.AddComponent<VertexLightSync>();

		// Moving the whole weapon onto the player layer keeps it out of the aiming raycasts, whose
		// masks leave that layer out.
		Utils.ChangeLayersRecursively(transform, Const.PlayerLayer);
	}

	public virtual void LoadShootingEffect()
	{
		var shootingEffectGo = ResourcesManager.LoadAndInstantiateAsset<GameObject>(WeaponData.ShootingEffectModelPath);
		if (shootingEffectGo != null)
		{
			_shootingEffect = shootingEffectGo.GetComponent<WeaponVisualEffect>();
			_shootingEffect.Stop();
			_shootingEffect.SetVisible(false);
			_shootingEffect.BindTo(ShootingEffectDummy);
		}
	}

	/// <summary>
	/// Loads the scope and crosshair assets, face flash and special-sound source, fixes the shoot
	/// animation's speed and resets the camera field of view reference and the scope flag.
	/// </summary>
	public void InitBase(BaseWeaponData weaponData)
	{
		if (PlayerWeaponData != null)
		{
			PlayerWeaponData.RefreshUpgradeData();
		}
			
		ScopeModel = ResourcesManager.Load<GameObject>(weaponData.ScopeModelPath);

		CrosshairModel = ResourcesManager.Load<GameObject>(weaponData.CrosshairModelPath);

		// Walks the whole renderer hierarchy recursively, so every child mesh gets the same
		// light-probe settings.
		EnableLightProbes(gameObject.transform);
		
		FireDummy		    = Utils.FindTransform(gameObject.transform, weaponData.FireDummyName) ?? transform;

		WeaponType     = BaseWeaponData.Type;
		GripWeaponType = BaseWeaponData.GripType;
		WeaponOwner    = WeaponOwner.Player; 
		
		if (!string.IsNullOrEmpty(weaponData.FaceFlash))
		{
			GameObject faceFlashGo = ResourcesManager.Load<GameObject>(BaseWeaponData.FaceFlash);
			FaceFlash  faceFlash   = faceFlashGo.GetComponent<FaceFlash>();
			
			_faceFlashEffect = gameObject.AddComponent<FaceFlash>();
			_faceFlashEffect.CopyFrom(faceFlash);
			_faceFlashEffect.ApplyColorForGlobalShootColor = true;
		}
		
		if (!string.IsNullOrEmpty(BaseWeaponData.SpecialShootingSound))
		{
			_specialShootingSourceWrapper = gameObject.AddComponent<AudioSourceWrapper>();
			_specialShootingSourceWrapper.Init();
			_specialShootingSourceWrapper.Stop(0.5f);
		}

		_animation = GetComponentInChildren<Animation>();
		if (_animation)
		{
			_animation.playAutomatically = false;
			_animation.Stop();
			AnimationState animationState = _animation[_shootAnimationName];
			if (animationState != null)
			{
				animationState.wrapMode = WeaponData.Type == WeaponType.STATIONARY_BROWING ? WrapMode.Loop : WrapMode.Once;
				// Animation speed starts as clip length times shot delay and is turned into a rate
				// of at least 1; for example a 0.5 s clip with a 0.1 s delay gives 0.05, inverted
				// to 20 and clamped to 2, while a product of 1 or more is kept as is.
				animationState.speed = animationState.length * ShotDelay();
				if (animationState.speed < 1)
				{
					// A zero product, for example an empty clip, would make the inversion divide
					// by zero, so it plays at normal speed.
					if (Mathf.Abs(animationState.speed) <= float.Epsilon)
					{
						animationState.speed = 1;
					}
					else
					{
						animationState.speed = 1.0f / animationState.speed;
						animationState.speed = Mathf.Clamp(animationState.speed, 1.0f, 2.0f);
						Debug.Log(animationState.speed);
					}
				}
			}
		}
		CancelAllEffects();
		
		if (SingletonMonoBehaviour<CameraRoot>.Exists)
		{
			// Used as the zoom reference in ChangeSpreadAngle; 1 stands in when there is no
			// camera, so the spread limits are then scaled by the raw field of view, with the
			// scale capped at 1.
			_initialCameraFov = CameraRoot.Fov;
		}
		else
		{
			_initialCameraFov = 1;
		}

		_isPlayerInScope = false;
	}

	public override void BindTo(Transform parent)
	{
		base.BindTo(parent);
		// The owner has to be found again after every rebind, because the face flash follows the
		// owner's transform.
		UpdateOwner();
	}

	/// <summary>
	/// Looks for the animated player model first below the weapon and then above it, caching the
	/// first match; when neither exists the owner transform and flash are left unchanged.
	/// </summary>
	private void UpdateOwner()
	{
		if (_playerAnimatedModel == null)
		{
			_playerAnimatedModel = GetComponentInChildren<PlayerAnimatedModel>();
		}

		if (_playerAnimatedModel == null)
		{
			_playerAnimatedModel = GetComponentInParent<PlayerAnimatedModel>();
		}

		if (_playerAnimatedModel != null)
		{
			WeaponOwnerTransform = _playerAnimatedModel.transform;
			SetFlashEffectToOwner();
		}
	}

	/// <summary>
	/// For every mesh renderer from this transform down, turns light-probe use off and anchors the
	/// renderer to its own transform.
	/// </summary>
	private void EnableLightProbes(Transform parent)
	{
		var mr = parent.renderer as MeshRenderer;
		if (mr != null)
		{
			mr.useLightProbes     = false;
			mr.lightProbeAnchor = parent;
		}

		for (int i = 0; i < parent.childCount; ++i)
		{
			EnableLightProbes(parent.GetChild(i));
		}
	}

	protected WeaponAccuracy GetWeaponAccuracy()
	{
		return _isPlayerInScope ? PlayerWeaponData.WeaponScopeAccuracy : PlayerWeaponData.WeaponAccuracy;
	}
	
	/// <summary>
	/// Seeds Unity's global random generator with the whole seconds since startup, so weapons that
	/// start within the same second get the same seed.
	/// </summary>
	protected virtual void Start()
	{
		_screenCenter.Set(Screen.width / 2f, Screen.height / 2f, 0);
		Random.seed = (int) Time.time;
	}

	public virtual void FakeShoot()
	{
		if (GripWeaponType == GripWeaponType.MACHINE_GUN && _muzzleFlash != null)
		{
			_muzzleFlash.BindTo(FireDummy);
			_muzzleFlash.Play(-FireDummy.up);
			MainSingleton.SoundManager.PlaySound(WeaponData.ShotSoundName, FireDummy.position);
		}
	}

	/// <summary>
	/// The delay counts only when it arrives boxed as a float; any other payload, or none, means no
	/// extra delay.
	/// </summary>
	public virtual void OnPlayerStartShooting(object delayObj)
	{
		float delay = 0.0f;
		if (delayObj != null && delayObj.GetType() == typeof(float))
		{
			delay = (float)delayObj;
		}
		StopCoroutine("StopAnimation");
		// The coroutine is started by name so that OnPlayerEndShooting can stop it by the same
		// name.
		StartCoroutine("ShootCoroutine", delay);
	}

	public virtual void OnPlayerEndShooting()
	{
		StopCoroutine("ShootCoroutine");
		IsPlayerShooting = false;
		CancelAllEffects();
		// After the fire button is released the shoot animation keeps looping for
		// DelayAfterStopShooting seconds before it stops.
		StartCoroutine(StopAnimation(BaseWeaponData.DelayAfterStopShooting));
	}
	
	public virtual void OnPlayerExitCover()
	{
		// Passing the negated current angle shrinks the spread by that amount scaled by frame
		// time; the clamp in ChangeSpreadAngle keeps it from dropping below the minimum.
		ChangeSpreadAngle(-_currentSpreadAngle);
	}
	
	public void OnPlayerStartDistortWeapon()
	{
		if (!string.IsNullOrEmpty(DistortSoundPath))
		{
			MainSingleton.SoundManager.PlaySound(DistortSoundPath, transform.position);
		}
	}
	
	/// <summary>
	/// Automatic weapons fire right after the initial wait and then once every ShotDelay seconds
	/// until the coroutine is stopped; other weapons fire exactly one shot per press.
	/// </summary>
	private IEnumerator ShootCoroutine(float delayTime)
	{
		IsPlayerShooting = true;
		if (IsAutomatic)
		{
			yield return new WaitForSeconds(delayTime + FIRE_BUTTON_PRESS_DELAY);
		}
		else
		{
			yield return new WaitForSeconds(FIRE_BUTTON_PRESS_DELAY);
		}

		while (true)
		{
			if (IsAutomatic)
			{
				SingleShot();
				yield return new WaitForSeconds(ShotDelay());
			}
			else
			{
				SingleShot();
				break; //Need break cycle for pistol or another non-allowed weapon
			}
		}
	}

	/// <summary>
	/// Restarts the shoot clip whenever it finishes, until the delay runs out, then stops it.
	/// </summary>
	protected IEnumerator StopAnimation(float delayTime)
	{
		float startTime = Time.time + delayTime;
		while (Time.time < startTime)
		{
			if (_animation != null && !_animation.isPlaying && _animation[_shootAnimationName] != null)
			{
				_animation.Play(_shootAnimationName);
			}
			yield return null;
		}
		if (_animation)
		{
			_animation.Stop(_shootAnimationName);
		}
	}
	
	public void OnPlayerStartReloadWeapon()
	{
		StartReload();
	}

	/// <summary>
	/// Called once per bullet during a round-by-round reload, adding one bullet to the clip each
	/// time.
	/// </summary>
	public void OnPlayerBulletCompleteReloadWeapon()
	{
		BaseWeaponData.WeaponClip.IncBullet();
	}

	public void OnPlayerCompleteReloadWeapon(bool success)
	{
		// A failed or cancelled reload leaves the clip as it was.
		if (success)
		{
			BaseWeaponData.WeaponClip.Reload();
		}
	}
	
	public void OnPlayerEnterScope()
	{
		_isPlayerInScope = true;
	}

	public void OnPlayerLeaveScope()
	{
		_isPlayerInScope = false;
	}

	/// <summary>
	/// Accepts only enemy, enemy tank or tagging layer hits whose root AIBehaviour is on the
	/// current blocking and whose CantBeTagged returns true.
	/// </summary>
	private bool EnemyPredicate(RaycastHit hit)
	{
		var layer = hit.collider.gameObject.layer;
		if (layer != Const.EnemyLayer && layer != Const.EnemyTankLayer && layer != Const.TaggingLayer)
		{
			return false;
		}
		
		var aiBehaviour = hit.transform.root.GetComponent<AIBehaviour>();

		if (aiBehaviour == null || !aiBehaviour.IsOnCurrentBlocking() || !aiBehaviour.CantBeTagged())
		{
			return false;
		}

		return true;
	}
	
	protected virtual void Update()
	{
		if (!LevelRoot.IsGameplayStarted) return;

		// The spread grows or shrinks only for the active weapon while it is not firing; a
		// non-zero touch delta counts as moving and uses the move delta.
		if (SingletonMonoBehaviour<PlayerWeaponRoot>.Exists && PlayerWeaponRoot.CurrentWeaponBehaviour == this && !IsPlayerShooting)
        {
			if (GameInput.TouchDelta == Vector3.zero)
				ChangeSpreadAngle(GetWeaponAccuracy().spreadAngleDeltaIdle);
			else
				ChangeSpreadAngle(GetWeaponAccuracy().spreadAngleDeltaMove);			
		}
		
		CurrentEnemyTarget = null;
		
		if (SingletonMonoBehaviour<CameraRoot>.Exists)
		{
			var screenCenterRay = CameraRoot.ScreenCenterRay;

			// Every layer but the player's is hit, so the player's own colliders never block the
			// target pick.
			int pickMask = ~(1 << Const.PlayerLayer);
			var allScreenRaycastHit = Physics.RaycastAll(screenCenterRay, float.PositiveInfinity, pickMask);

			for (int i = 0; i < allScreenRaycastHit.Length; i++)
			{
				// Tagging-layer hits are measured from their object's position rather than the
				// surface point, which changes which hit counts as closest.
				if (allScreenRaycastHit[i].collider.gameObject.layer == Const.TaggingLayer)
				{
					allScreenRaycastHit[i].point = allScreenRaycastHit[i].collider.transform.position;
				}
			}
			
			allScreenRaycastHit = System.Array.FindAll(allScreenRaycastHit, (h) => 
			{
				return EnemyPredicate(h); 
			});
			
			RaycastHit closest;
			if (Utils.ClosestToTargetRayCastHit(screenCenterRay.origin, allScreenRaycastHit, false, out closest))
			{
				CurrentEnemyTarget = closest.transform.root.GetComponent<AIBehaviour>();
                // The closest hit has passed EnemyPredicate, so its root has an AIBehaviour.
                CurrentEnemyTarget.OnSelect();
				cameraTargetPosition = closest.point;
			}
			else
			{
				var originPosition = screenCenterRay.origin;
				var direction = screenCenterRay.direction;

				cameraTargetPosition = originPosition + direction.normalized*DEFAULT_TARGET_DISTANCE;
			}
			// For rifles and machine guns the previous frame's targets are copied before the list
			// is rebuilt, so that enemies entering or leaving the ray can be told apart below.
			var isTapWeapon = PlayerWeaponRoot.Type == WeaponType.RIFLE || PlayerWeaponRoot.Type == WeaponType.MACHINE_GUN;
			if (isTapWeapon) LastAllEnemyTargets.AddRange(AllEnemyTargets);

			AllEnemyTargets.Clear();
			
			for (int i = 0; i < allScreenRaycastHit.Length; i++)
			{
				var hit = allScreenRaycastHit[i];
				
				if (hit.collider.gameObject.layer != Const.EnemyLayer
					 && hit.collider.gameObject.layer != Const.EnemyTankLayer
					 && hit.collider.gameObject.layer != Const.DestructibleObjectLayer
					 && hit.collider.gameObject.layer != Const.TaggingLayer
					) continue;
				
				AIBehaviour aiBehaviour = hit.transform.gameObject.GetComponentInParent<AIBehaviour>();
				
				// The Find check drops duplicates when several colliders of one enemy lie on the
				// ray.
				if (aiBehaviour != null && aiBehaviour.IsOnCurrentBlocking() && aiBehaviour.IsAlive && AllEnemyTargets.Find((beh) => beh == aiBehaviour) == null)
				{
					AllEnemyTargets.Add(aiBehaviour);
				}
			}
			
			if (isTapWeapon)
			{
				// Enemies that left the ray since the last frame get their default collider back
				// if they are still alive.
				for (int i = 0; i < LastAllEnemyTargets.Count; i++)
				{
					AIBehaviour lastBehaviour = AllEnemyTargets.Find((a) => a == LastAllEnemyTargets[i]);
					if (lastBehaviour != null) continue;
					if (LastAllEnemyTargets[i].IsAlive)
					{
						LastAllEnemyTargets[i].SetActiveDefaultCollider(true);
					}
				}

				// Enemies newly on the ray get their default collider disabled if alive; enemies
				// present in both frames are left as they are.
				for (int i = 0; i < AllEnemyTargets.Count; i++)
				{
					AIBehaviour behaviour = LastAllEnemyTargets.Find((a) => a == AllEnemyTargets[i]);
					if (behaviour != null) continue;
					if (AllEnemyTargets[i].IsAlive)
					{
						AllEnemyTargets[i].SetActiveDefaultCollider(false);
					}
				}

				LastAllEnemyTargets.Clear();
			}
		}
	}
	#endregion
	
	#region Logic
	/// <summary>
	/// Adds delta times 30 times the scaled frame time to the spread and clamps it; for example min
	/// 1, max 5 at half the initial field of view gives a scale of 0.5 and limits of 0.5 to 2.5
	/// degrees. A delta of zero changes nothing, including the crosshair width.
	/// </summary>
	protected void ChangeSpreadAngle(float delta)
	{
		if (!Mathf.Approximately(delta, 0))
		{
			_currentSpreadAngle += delta * DEFAULT_TARGET_DISTANCE * TimeManager.DeltaTimeScaled;
			float camera_fov = 1;
			float scale = 1;
			if (SingletonMonoBehaviour<CameraRoot>.Exists)
			{
				camera_fov = CameraRoot.Fov;
				scale = camera_fov / _initialCameraFov;
				if (scale > 1f) scale = 1;
			}

			float spreadAngleMin = GetWeaponAccuracy().spreadAngleMin * scale;
			float spreadAngleMax = GetWeaponAccuracy().spreadAngleMax * scale;
			if (_currentSpreadAngle < spreadAngleMin)
			{
				_currentSpreadAngle = spreadAngleMin;
			}
			else if (_currentSpreadAngle > spreadAngleMax)
			{
				_currentSpreadAngle = spreadAngleMax;
			}

			ShootingRectGUIWidth = CalculateShootingRectWidth(_currentSpreadAngle);
		}
	}

	/// <summary>
	/// Tilts the aim direction by the spread angle about its horizontal axis, projects a point one
	/// unit along it to the screen and returns its pixel distance from the screen centre; it
	/// returns 0 without a camera.
	/// </summary>
	private float CalculateShootingRectWidth(float spreadAngle)
	{
		float width = 0;
		if (SingletonMonoBehaviour<CameraRoot>.Exists)
		{
			Ray aimWorldRay = CameraRoot.ScreenCenterRay;
			Vector3 aimRayDirection = aimWorldRay.direction;
			Vector3 aimRayUp = Vector3.up;
			Vector3 aimRayRight = Vector3.Cross(aimRayUp, aimRayDirection);
			aimRayUp = Vector3.Cross(aimRayDirection, aimRayRight);

			Quaternion quat90Deg = Quaternion.AngleAxis(spreadAngle, aimRayRight);
			Matrix4x4 matRotate90Deg = Matrix4x4.TRS(Vector3.zero, quat90Deg, Vector3.one);
			Vector3 aimRayRotateHorAxis = matRotate90Deg.MultiplyVector(aimRayDirection);
			Vector3 checkPointByWorld = aimWorldRay.origin + aimRayRotateHorAxis;
			Vector3 checkPointByScreen = CameraRoot.WorldToScreenPoint(checkPointByWorld);
			checkPointByScreen.z = 0;

			// When the projected point has drifted more than 5 pixels sideways, it is moved onto
			// the centre column with its y scaled by centre x over its x before the distance is
			// taken.
			if (Mathf.Abs(checkPointByScreen.x - _screenCenter.x) > 5.0f)
			{
				checkPointByScreen = new Vector3(_screenCenter.x, (_screenCenter.x / checkPointByScreen.x) * checkPointByScreen.y, 0);
			}
			width = (checkPointByScreen - _screenCenter).magnitude;
		}
		return width;
	}
	#endregion

	/// <summary>
	/// Uses one bullet, when the weapon shares common ammo and has a clip, then aims at the nearest
	/// surface under the screen centre, or 30 units along the ray if nothing is hit, and fires at
	/// that point.
	/// </summary>
	protected void SingleShot()
	{
		if (CommonAmmoType && BaseWeaponData.WeaponClip != null)
		{
			BaseWeaponData.WeaponClip.DecBullet();
		}
		
		Ray cameraToScreenRay = CameraRoot.ScreenCenterRay;
		
		// Player and tagging layers are both left out, so a shot's aim point lands on the first
		// real surface behind tagging objects.
		uint layerMask = (uint)(~(1 << Const.PlayerLayer | 1 << Const.TaggingLayer));
		
		var cameraHits = Physics.RaycastAll(cameraToScreenRay, float.PositiveInfinity, (int)layerMask);
		_shootPosition = Vector3.zero;

		RaycastHit closestCameraHit;

		if (cameraHits.Length > 0 && Utils.ClosestRayCastHit(cameraToScreenRay.origin, cameraHits, false, out closestCameraHit))
		{
			_shootPosition = closestCameraHit.point;		// hit wall
		}
		else
		{											
			_shootPosition = cameraToScreenRay.origin + cameraToScreenRay.direction*DEFAULT_TARGET_DISTANCE; // hit sky
		}

		var shootingRay = new Ray(cameraToScreenRay.origin, _shootPosition - cameraToScreenRay.origin);

		SingleShootByRay(shootingRay);
		GameStatistic.AddValue("shot_count", 1);
	}

	/// <summary>
	/// Fires BulletsPerShoot rays from the fire dummy towards _shootPosition. With several bullets
	/// the tilt direction steps evenly around the aim axis, for example 5 bullets use -180, -90, 0,
	/// 90 and 180 degrees; a single bullet uses a random whole angle, and each bullet tilts by a
	/// random fraction of the current spread.
	/// </summary>
	protected void SingleShootByRay(Ray ray)
	{
		Vector3 originPosition = FireDummy.position;
		Vector3 directionBullet = (_shootPosition - FireDummy.position).normalized;
		Vector3 up = Vector3.up;
		Vector3 right = Vector3.Cross(up,directionBullet);
		up = Vector3.Cross(directionBullet,right);
		for (int i = 0; i < WeaponData.BulletsPerShoot; ++i)
		{
			// With a scope model attached and the player in scope, the camera ray passed in is
			// used unchanged for every bullet, with no spread.
			var useSpreadAngle = !_isPlayerInScope || (_isPlayerInScope && (ScopeModel == null));
			if (useSpreadAngle)
			{
				float randomAngle = Random.Range(-180, 180);
				if (WeaponData.BulletsPerShoot > 1)
				{
					randomAngle = -180f + i * 360f / (WeaponData.BulletsPerShoot - 1);
				}
				Quaternion quat90Deg = Quaternion.AngleAxis(randomAngle, directionBullet);
				Matrix4x4 matRotate90Deg = Matrix4x4.TRS(Vector3.zero, quat90Deg, Vector3.one);
				Vector3 newPerpendicular = matRotate90Deg.MultiplyVector(right);
				float randomStepFloat = Random.Range(-1.0f, 1.0f);
				float randomSpreadAngle = _currentSpreadAngle * randomStepFloat;
				Quaternion quatShootingConeRandomized = Quaternion.AngleAxis(randomSpreadAngle, newPerpendicular);
				Matrix4x4 matRandomRotate = Matrix4x4.TRS(Vector3.zero, quatShootingConeRandomized, Vector3.one);
				Vector3 directionBulletWithSpread = matRandomRotate.MultiplyVector(directionBullet);
				ray = new Ray(originPosition, directionBulletWithSpread);
			}
			SingleShootByRayBase(ray);
		}
		
		if (_specialShootingSourceWrapper)
		{
			MainSingleton.SoundManager.PlaySound(_specialShootingSourceWrapper, BaseWeaponData.SpecialShootingSound, 0);
		}
		
		// Every shot pushes the spread by the shot delta, after all bullets of this shot have used
		// the old angle.
		ChangeSpreadAngle(GetWeaponAccuracy().spreadAngleDeltaShot);
	}
	
	/// <summary>
	/// Applies the extra damage powerup multiplier, tags sniper shots separately, re-aims from the
	/// muzzle when projectiles don't spawn from the camera and adds camera recoil before firing.
	/// </summary>
	protected void SingleShootByRayBase(Ray ray)
	{
		var damageMultiplier = 1.0f;

		var extraDamagePowerup = PowerupRoot.GetActivePowerup<PowerupExtraDamage>();
		if (extraDamagePowerup != null)
		{
			damageMultiplier *= extraDamagePowerup.MultiplierDamage;
		}

		var tag = ScopeModel != null ? "PlayerSniper" : "Player";	

		

		if (!BaseWeaponData.SpawnProjectileFromCamera)
		{
			// The muzzle ray points at the spot 30 units down the given ray, so bullets from the
			// gun still cross the aimed line at that range.
			var newPoint = ray.GetPoint(DEFAULT_TARGET_DISTANCE);
			ray = new Ray(FireDummy.position, newPoint - FireDummy.position);
		}
		
		if (!string.IsNullOrEmpty(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile))
		{
			GameObject embeddedProjectile = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile);
			if (embeddedProjectile)
			{
				embeddedProjectile.SetActive(false);
			}
		}
		
		
		var cameraRecoil = SingletonMonoBehaviour<CameraRoot>.Instance.gameObject.GetComponent<CameraRecoil>();
		// The recoil component is created once, on the first shot with a positive recoil rate; its
		// pitch, yaw and duration come from the scope state at that moment and are reused by later
		// shots.
		if (!cameraRecoil && BaseWeaponData.RecoilRate > 0.0f)
		{
			var isInScope = SingletonMonoBehaviour<PlayerRoot>.Instance.IsPlayerInScope;
			cameraRecoil = SingletonMonoBehaviour<CameraRoot>.Instance.gameObject.AddComponent<CameraRecoil>();
		
			// Duration is the inverse of the rate, so a rate of 4 gives 0.25 seconds.
			cameraRecoil.Duration = 1.0f / BaseWeaponData.RecoilRate;
			cameraRecoil.PitchMin = isInScope ? BaseWeaponData.RecoilZoomPitch : BaseWeaponData.RecoilHipPitch;
			cameraRecoil.PitchMax = cameraRecoil.PitchMin;
			cameraRecoil.YawMin   = isInScope ? BaseWeaponData.RecoilZoomYaw   : BaseWeaponData.RecoilHipYaw;
			cameraRecoil.YawMax   = cameraRecoil.YawMin;

			if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
			{
				var bonusRecoil = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.RIFLE_RECOIL);

				// The suit bonus is a percentage: 25 keeps 75 percent of pitch and yaw, and 100 or
				// more removes recoil completely.
				if (bonusRecoil > 0)
				{
					cameraRecoil.PitchMin *= (1f - Mathf.Clamp01((float) bonusRecoil / 100f));
					cameraRecoil.PitchMax *= (1f - Mathf.Clamp01((float) bonusRecoil / 100f));

					cameraRecoil.YawMin   *= (1f - Mathf.Clamp01((float) bonusRecoil / 100f));
					cameraRecoil.YawMax   *= (1f - Mathf.Clamp01((float) bonusRecoil / 100f));
				}
			}
		}
		if (cameraRecoil)
		{
			cameraRecoil.AddEffector();
		}
		
		PerformSingleShot(ray, damageMultiplier, tag);
	}
	
	public override void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		if (_muzzleFlash != null)
		{
			_muzzleFlash.BindTo(FireDummy);
			_muzzleFlash.Play(shotRay.direction);
		}

		// XOR flips the tagging layer bit, so a mask that includes that layer excludes it and one
		// that excludes it includes it.
		layerMask ^= 1 << (Const.TaggingLayer & 31);

		WeaponData.PlaySimpleShotSound(FireDummy.position);

		base.PerformSingleShot(shotRay, damageMultiplier, tag, layerMask, CurrentPlayerVP);
		
		if (_shootingEffect != null)
		{
			_shootingEffect.SetVisible(true);
			_shootingEffect.Play();
		}
		
		if (_exhaustEffect != null)
		{
			_exhaustEffect.SetVisible(true);
			_exhaustEffect.Play();
		}

		if (_animation != null && _animation[_shootAnimationName] != null)
		{
			_animation.Play(_shootAnimationName);
		}
		if (WeaponOwnerTransform != null)
		{
			if (_faceFlashEffect != null)
			{
				if (!_faceFlashEffect.WithMiddleFlash)
				{
					_faceFlashEffect.FireStart(WeaponOwnerTransform);
				}
			}
		}
		
		// Completes the machine-gun shot tutorial step when the main tutorial is unfinished and
		// the previous step was the last one recorded.
		if (!TutorialRoot.IsMainCompleted() &&
			WeaponData.Type == WeaponType.MACHINE_GUN && 
			GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("MG_SHOT"))
		{
			GameAnalytics.TutorialStepCompleted("MG_SHOT");
		}
	}
	
	protected WeaponDataProjectileLaunchParameters CreateLaunchParameters(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		return new WeaponDataProjectileLaunchParameters
		{
			FirePosition     = FireDummy.position,
			FireTransform    = FireDummy,
			StartPosition	 = shotRay.origin,
			EndPosition		 = shotRay.origin + shotRay.direction,
			weaponData       = WeaponData,
			PowerExplosion	 = 35000,
			DamageMultiplier = damageMultiplier,
			Tag				 = tag,
			WeaponType		 = WeaponType,
			LayerMask		 = layerMask,
			Owner			 = WeaponOwner,
			PlayerVP		 = CurrentPlayerVP,
			WeaponId         = WeaponData.Id,
			KillMessageId    = WeaponData.KilledMessageId,
		};
	}

	/// <summary>
	/// Only InstantaneousBullet projectiles fire; any other type from the factory fails the cast,
	/// and the shot is skipped.
	/// </summary>
	public override void ProjectileFire(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		var projectile = MainSingleton.ProjectileFactory.GetInstanceByPath(WeaponData.ProjectileModelPath) as InstantaneousBullet;
		
		if (projectile != null)
		{
			projectile.transform.position = FireDummy.position;
			projectile.transform.rotation = Quaternion.LookRotation(shotRay.direction);
			
			projectile.Fire(CreateLaunchParameters(shotRay, damageMultiplier, tag, layerMask, CurrentPlayerVP));
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartShooting, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndShooting, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartCharging, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndCharging, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerBulletCompleteReloadWeapon, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerCompleteReloadWeapon, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEnterScope, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerLeaveScope, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerExitCover, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartDistortWeapon, this);
	}

	/// <summary>
	/// Shortens the base delay by the rate-of-fire suit bonus percentage: a 0.1 s delay with a 20
	/// percent bonus gives 0.08 s.
	/// </summary>
	public override float ShotDelay()
	{
		float shotDelay = base.ShotDelay();

		float suitBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.RATE_OF_FIRE_BONUS) / 100.0f;

		return shotDelay * (1 - suitBonus);
	}
}
