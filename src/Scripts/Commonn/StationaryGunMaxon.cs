/*
 * A stationary multi-barrel turret that fires projectiles from its fire points in turn and drives
 * a layered recoil animation. Awake finds the horizontal and vertical pivot transforms and sets up
 * the animation states: idle on layer 1, the three recoil poses on layer 2, and up to eight
 * additive per-barrel impulses on layers 4 to 11. Init counts the fire points named from the
 * weapon data, and each ProjectileFire call moves on to the next barrel through
 * SelectNextFireDummy. Update runs a state machine driven by IsPlayerShooting: Idle, then
 * RecoilUp, Recoil, RecoilDown and back to Idle.
 */
using UnityEngine;

public class StationaryGunMaxon : StationaryGun
{
	/// <summary>
	/// Zero-based index of the selected barrel; the fire dummy name uses this index plus one, so
	/// index 0 maps to the suffix "1".
	/// </summary>
	private int _lastShootBarrelIdx;

	/// <summary>
	/// Recoil phases used by Update; None lasts only until the first Update, which moves straight
	/// to Idle.
	/// </summary>
	private enum AnimState
	{
		None,
		Idle,
		RecoilUp,
		Recoil,
		RecoilDown
	}
	
	private Animation _theAnimation;
	private AnimationState[] _shots;
	private AnimationState _recoil;
	private AnimationState _recoilDown;
	private AnimationState _recoilUp;
	private AnimationState _idle;
	public float RecoilUpSpeed = 1;
	public float RecoilDownSpeed = 1;
	private AnimState _stateAnim = AnimState.None;

	 /// <summary>
	 /// Set only in Init by counting fire points. SelectNextFireDummy takes the barrel index modulo
	 /// this value, so a count of zero throws DivideByZeroException there.
	 /// </summary>
	 [SerializeField]
	public int BarrelsCount { get; private set; }

	protected override void Awake ()
	{
		base.Awake();

		// Starting local rotations are stored only for the pivots that are found.
		_towerTransform = Utils.FindTransform(transform, "Dummy_hor");
		_barrelTransform = Utils.FindTransform(transform, "Dummy_vert");

		if (_towerTransform != null)
		{
			_initialTowerRotation = _towerTransform.localRotation;
		}

		if (_barrelTransform != null)
		{
			_initialBarrelRotation = _barrelTransform.localRotation;
		}

		_theAnimation = GetComponentInChildren<Animation>();

		if (_theAnimation != null)
		{
			// Idle
			_idle = _theAnimation["idle"];
			_idle.weight = 1;
			_idle.layer = 1;
			_idle.blendMode = AnimationBlendMode.Blend;

			// Main pose for recoil animation
			_recoil = _theAnimation["shoot_maxon"];
			_recoil.weight = 1;
			_recoil.layer = 2;
			_recoil.blendMode = AnimationBlendMode.Blend;

			// Upping pose for recoil animation
			_recoilUp = _theAnimation["shoot_maxon_up"];
			_recoilUp.weight = 1;
			_recoilUp.layer = 2;
			// Negating the speed and multiplying it by 8 plays the up pose backwards at eight
			// times its authored speed.
			_recoilUp.speed = -_recoilUp.speed * 8;
			_recoilUp.blendMode = AnimationBlendMode.Blend;

			// Down pose for recoil animation
			_recoilDown = _theAnimation["shoot_maxon_down"];
			_recoilDown.weight = 1;
			_recoilDown.layer = 2;
			_recoilDown.blendMode = AnimationBlendMode.Blend;

			// Impulse for barrel
			_shots = new AnimationState[8];
			_shots[0] =  _theAnimation["shoot01"];
			_shots[1] =  _theAnimation["shoot05"];
			_shots[2] =  _theAnimation["shoot02"];
			_shots[3] =  _theAnimation["shoot06"];
			_shots[4] =  _theAnimation["shoot03"];
			_shots[5] =  _theAnimation["shoot07"];
			_shots[6] =  _theAnimation["shoot04"];
			_shots[7] =  _theAnimation["shoot08"];

			for (int i = 0; i < 8; ++i) 
			{
				if (_shots[i] == null) 
				{
					continue;
				}
				// Each impulse gets its own layer from 4 to 11 and additive blending, so it adds
				// on top of the recoil pose instead of replacing it. It stays disabled until Play
				// is called.
				_shots[i].layer = 4 + i; 
				_shots[i].weight = 1.0f;
				_shots[i].blendMode = AnimationBlendMode.Additive; 
				_shots[i].enabled = false;   
			} 
		}
	}
	
	public override void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask)
	{
		// Re-aims the ray from the current fire point at the point 70 units along the original
		// ray. For example, origin (0,0,0) with direction forward gives the target (0,0,70), and
		// the new direction is (target − FireDummy.position) normalized. The ray origin is left
		// unchanged.
		shotRay.direction = (shotRay.origin + (shotRay.direction * 70) - FireDummy.position).normalized;
		
		base.PerformSingleShot(shotRay, damageMultiplier, tag, layerMask);
		
		// Play the new shoot animation
		if (_shots[_lastShootBarrelIdx] != null)
		{
			// Plays the impulse clip for the currently selected barrel index in PlayMode.StopAll.
			_theAnimation.Play(_shots[_lastShootBarrelIdx].name, PlayMode.StopAll);
		}
	}

	public override void ProjectileFire(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		// The projectile spawns at the current fire point and faces along the shot. A factory
		// result that is not an AirStrikeBullet becomes null and is skipped, but the barrel still
		// advances below.
		AirStrikeBullet bullet = MainSingleton.ProjectileFactory.GetInstanceByPath(WeaponData.ProjectileModelPath, FireDummy.position, Quaternion.LookRotation(shotRay.direction)) as AirStrikeBullet;

		if (bullet != null)
		{

			WeaponDataProjectileLaunchParameters param = new WeaponDataProjectileLaunchParameters();

			param.FirePosition = this.FireDummy.position;
			param.FireTransform = this.FireDummy;
			param.StartPosition = shotRay.origin;
			// The end point is the stored _shootPosition, not a point on the ray.
			param.EndPosition = this._shootPosition;
			param.weaponData = this.WeaponData;
			param.PowerExplosion = 35000;
			// Force based explosions
			param.DamageMultiplier = damageMultiplier;
			param.Tag = tag;
			param.WeaponType = this.WeaponType;
			param.LayerMask = layerMask;
			param.Owner = this.WeaponOwner;
			param.PlayerVP = CurrentPlayerVP;
			param.WeaponId = this.WeaponData.Id;
			bullet.Fire(param);
		}

		SelectNextFireDummy();
	}

	private void SelectNextFireDummy()
	{
		// Wraps the index around. With 4 barrels, index 3 becomes 0 and the dummy named
		// FireDummyName + "1" is looked up.
		this._lastShootBarrelIdx = (this._lastShootBarrelIdx + 1) % BarrelsCount;
		this.FireDummy = Utils.FindTransform(this.transform, this.WeaponData.FireDummyName + (this._lastShootBarrelIdx + 1).ToString());
	}

    public void Init(TurretData weaponData)
    {
        base.Init(weaponData);

		// Get count of barrels
		this.BarrelsCount = 0;
		// Probes the suffixes 0 to 9 and counts each dummy that exists. A dummy with suffix 0 is
		// counted, while SelectNextFireDummy only looks up the suffixes 1 to BarrelsCount.
		for (int i = 0, imax = 10; i < imax; ++i)
		{
			this.FireDummy = Utils.FindTransform(this.transform, this.WeaponData.FireDummyName + i.ToString());

			if ((bool)this.FireDummy)
			{
				this.BarrelsCount++;
			}
		}

		// After the loop, FireDummy holds the result of the suffix-9 lookup. This call replaces
		// it: with 4 barrels the index goes from 0 to 1, so the first shot uses suffix "2".
		this.SelectNextFireDummy();
    }

	protected override void Update()
	{
		base.Update();

		if (_stateAnim == AnimState.Idle || _stateAnim == AnimState.RecoilDown)// if current state Idle or Recoil down
		{
			if (IsPlayerShooting)  // if pressed fire button, perform CrossFade to RecoilUp animation
			{
				// Pressing fire from Idle, or part-way through RecoilDown, crossfades to RecoilUp
				// over 0.2 seconds.
				_theAnimation.CrossFade(_recoilUp.name, 0.2f);
				_stateAnim = AnimState.RecoilUp;
			}
		}

		// if finished recoil up animation and press fire button, perform CrossFade to Recoil animation
		if (_stateAnim == AnimState.RecoilUp && !_theAnimation.IsPlaying(_recoilUp.name) && IsPlayerShooting)
		{
			_theAnimation.CrossFade(_recoil.name, 0.2f);
			_stateAnim = AnimState.Recoil;
		}

		if (_stateAnim == AnimState.RecoilUp || _stateAnim == AnimState.Recoil) // if current state Recoil up or Recoil,
		{
			if (!IsPlayerShooting) // and if Maxon stopped shooting, perform CrossFade to Recoil down animation
			{
				// Releasing fire during RecoilUp or Recoil crossfades to RecoilDown and sets that
				// clip to play at speed 10.
				_theAnimation.CrossFade(_recoilDown.name, 0.2f);
				_theAnimation[_recoilDown.name].speed = 10;
				_stateAnim = AnimState.RecoilDown;
			}
		}

		//If state None, or Recoil down no longer playing while Maxon stopped shooting, perform CrossFade to Idle animation
		if (_stateAnim == AnimState.None || _stateAnim == AnimState.RecoilDown && !_theAnimation.IsPlaying(_recoilDown.name) && !IsPlayerShooting)
		{
			_theAnimation.CrossFade(_idle.name, 0.2f);
			_stateAnim = AnimState.Idle;
		}
	}
}
