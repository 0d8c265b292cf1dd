/*
 * Drives an enemy fighter plane that flies idle until the shared navigator lets it into battle. It
 * then cycles through three waypoint states: an approach slot, a dive at the player, and a climb
 * to a point behind and above the player. Each frame UpdateFly runs the movement delegate and then
 * the state delegate. A state method that finishes swaps _updateState and calls the new state at
 * once, so the handover happens in the same frame. The static AIAirPlaneNavigation singleton owns
 * the approach slots and the speed records, and its Update slows planes that trail each other
 * closely. AIAirPlaneWeapon is switched on at the start of each dive and off when the dive
 * waypoint is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIAirPlaneFighter : AIAirPlaneBase
{
    /// <summary>
    /// Distance the plane may fly outside battle; Init divides it by _speed to get _timeLife, e.g.
    /// 400 at speed 20 gives 20 seconds.
    /// </summary>
    public float LengthFlight = 400f;
    /// <summary>
    /// Seconds left before the plane is flagged for destruction while out of battle; stays at 20
    /// when _speed is not positive.
    /// </summary>
    private float _timeLife = 20f;

    public float KoefDotProdactToAngle = 2;
    /// <summary>
    /// Yaw rate in radians per second; each frame's heading change is capped at SpeedYaw * dt.
    /// </summary>
    public float SpeedYaw = 3;
    /// <summary>
    /// Pitch rate in radians per second, used as the numerator of the Lerp step against the
    /// remaining pitch gap.
    /// </summary>
    public float SpeedPitch = 3;
    /// <summary>
    /// Base roll rate; while banking into a turn it is scaled by the fraction of MaxAngleRoll in
    /// use.
    /// </summary>
    public float SpeedRoll = 3;

    public float MaxAnglePitch = 1.3f;
    /// <summary>
    /// Roll limit in radians; the roll angle is clamped to plus or minus this value every frame.
    /// </summary>
    public float MaxAngleRoll = 1.3f;

    /// <summary>
    /// Bounds for the falling plane's top nose-down rate; Init picks _speedPitchFallMax between
    /// them, in whichever order they are set.
    /// </summary>
    public float SpeedPitchFallMin = 0.5f;
    public float SpeedPitchFallMax = 0.8f;

    /// <summary>
    /// Rate at which _speedPitchFall ramps up, in radians per second squared, while falling.
    /// </summary>
    private float _accPitchFall = 2f;
    private float _speedPitchFallMax = 0.5f;
    private float _speedPitchFall;

    /// <summary>
    /// Radius within which a waypoint counts as reached.
    /// </summary>
    public float CheckPointDistance = 15f;
    /// <summary>
    /// A falling plane still in the dive state stops nosing down once within this distance of its
    /// waypoint.
    /// </summary>
    public float FallMinDistToTarget = 50f;

    /// <summary>
    /// True between GoInBattle and LeaveBattle; it pauses the lifetime countdown and makes the
    /// death cleanup in UpdateFall run only once.
    /// </summary>
    private bool _inBattle;
    /// <summary>
    /// Set on every state switch so the next state method does its one-time setup on its first
    /// call.
    /// </summary>
    private bool _needFindWayPoint;

    /// <summary>
    /// Approach slot locked from the navigator; unlocked on arrival, or through LeaveBattle on
    /// death.
    /// </summary>
    private AttackWay _way;

    private Vector3 _wayPoint;
    /// <summary>
    /// Reference direction for the pass test. The dot product of the waypoint offset with it
    /// changes sign when the plane crosses the plane through the waypoint.
    /// </summary>
    private Vector3 _wayPointForward;

    /// <summary>
    /// Previous dot-product value. A value of 0 means no sample yet, so a fresh waypoint cannot
    /// register a crossing on its first frame.
    /// </summary>
    private float _lastDir;

    private SpeedNavigation _speedNavigation;
    private AIAirPlaneWeapon _weapon;

    public delegate void UpdateMove(float dt);
    /// <summary>
    /// _updateMove steers and _updateState chooses waypoints; both leave their idle methods when
    /// the plane enters battle.
    /// </summary>
    private UpdateMove _updateMove;
    private UpdateMove _updateState;

    /// <summary>
    /// Angles in radians that UpdateMoveByWayPoint rebuilds into the full rotation every frame.
    /// </summary>
    private float _yawAngle;
    private float _pitchAngle;
    private float _rollAngle;
    /// <summary>
    /// Roll the bank eases back toward after a turn; it overshoots to the opposite side and shrinks
    /// each time it is reached.
    /// </summary>
    private float _rollZero;

    /// <summary>
    /// Current speed at which roll moves toward _rollZero.
    /// </summary>
    private float _speedRoll;

    protected override void EngineSoundPlay()
    {
        MainSingleton.SoundManager.PlaySound(audioWrapper, SoundManager.SOUND_FIGHTER_PLANE_ENGINE, 1);
    }

    protected override void HitSoundPlay()
    {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_FIGHTER_PLANE_HIT, transform.position);
    }

    /// <summary>
    /// Starts with the idle fly and state pair, and takes the initial yaw from the current heading
    /// so waypoint steering continues from it. Atan2(x, z) measures radians from +Z toward +X, e.g.
    /// forward (1,0,0) gives π/2.
    /// </summary>
    protected override void Init()
    {
        _updateMove = UpdateIdelFly;
        _updateState = UpdateIdelState;
        _yawAngle = Mathf.Atan2(transform.forward.x, transform.forward.z);

        _inBattle = false;

        _speedNavigation = new SpeedNavigation();
        _speedNavigation.transform = transform;

        // Min and Max keep the random range valid even when the two inspector values are entered
        // in reverse order.
        _speedPitchFallMax = Random.Range(Mathf.Min(SpeedPitchFallMin, SpeedPitchFallMax), Mathf.Max(SpeedPitchFallMin, SpeedPitchFallMax));

        // The guard avoids dividing by zero; with no positive speed the default lifetime of 20
        // seconds remains.
        if(_speed > 0)
            _timeLife = LengthFlight / _speed;

        _weapon = GetComponentInChildren<AIAirPlaneWeapon>();
    }

    /// <summary>
    /// If the plane dies while in battle, the first call hands its slot and speed record back to
    /// the navigator and turns off the weapon; _inBattle keeps this from repeating.
    /// </summary>
    protected override void UpdateFall()
    {
        if (_inBattle && !IsAlive)
        {
            AIAirPlaneNavigation.LeaveBattle(_way, _speedNavigation);
            _inBattle = false;
            _weapon.enabled = false;
        }

        base.UpdateFall();

        Vector3 newDir = _wayPoint - transform.position;

        // Keeps nosing down unless the plane is in the dive state and already within
        // FallMinDistToTarget of its waypoint; in that case it holds its attitude and turns off
        // heavy smoke.
        if (_updateState != UpdateMoveToTargetState || newDir.sqrMagnitude > FallMinDistToTarget * FallMinDistToTarget)
        {
            // Ramps the fall rate by _accPitchFall per second and clamps it at the cap, e.g. with
            // acceleration 2 and cap 0.5 the cap is reached after 0.25 s.
            if (_speedPitchFall < _speedPitchFallMax)
            {
                _speedPitchFall += _accPitchFall * Time.deltaTime;

                if (_speedPitchFall > _speedPitchFallMax)
                    _speedPitchFall = _speedPitchFallMax;
            }

            // Horizontal axis perpendicular to forward; rotating around it tips the nose. Rotation
            // stops once the accumulated _pitchAngle reaches 1.2 radians, though _pitchAngle keeps
            // growing.
            Vector3 planeRight = Vector3.Cross(Vector3.up, transform.forward);

            float angle = _speedPitchFall * Time.deltaTime;

            _pitchAngle += angle;
            if(_pitchAngle < 1.2f)
                transform.RotateAround(planeRight, angle);
        }
        else
            ShowHeavySmoke = false;
    }

    /// <summary>
    /// Outside battle the lifetime runs down and flags the plane for destruction when it passes
    /// zero; in battle it does not expire. Movement runs before the state update, so a waypoint
    /// chosen this frame steers from the next frame on.
    /// </summary>
    protected override void UpdateFly(float dt)
    {
        if(!_inBattle)
        {
            _timeLife -= dt;
            if (_timeLife < 0)
                _needDestroy = true;
        }

        if (_updateMove != null)
            _updateMove(dt);

        if (_updateState != null)
            _updateState(dt);
    }

    /// <summary>
    /// Each idle frame asks the navigator for room. When admitted, the plane switches to waypoint
    /// steering and the approach state, runs that state once to lock a slot, then counts itself
    /// into the battle.
    /// </summary>
    private void UpdateIdelState(float dt)
    {
        if (AIAirPlaneNavigation.CanBeInBattle())
        {
            _updateMove = UpdateMoveByWayPoint;
            _updateState=UpdateMoveFromTargetState;
            _needFindWayPoint = true;
            _updateState(dt);
            AIAirPlaneNavigation.GoInBattle();
            _inBattle=true;
        }
    }

    /// <summary>
    /// Idle flight uses the base class flight.
    /// </summary>
    private void UpdateIdelFly(float dt)
    {
        base.UpdateFly(dt);
    }

    /// <summary>
    /// Reports arrival when the plane is within CheckPointDistance, or when the dot product flips
    /// sign from the last frame, meaning it flew past. Example: _lastDir 30, then dir -5, returns
    /// true. On arrival _lastDir is left as it was, so each caller resets it to 0 when it sets a
    /// new waypoint.
    /// </summary>
    private bool CheckArrivedWayPoint()
    {
        Vector3 toDir = _wayPoint - transform.position;
        float dir = Vector3.Dot(toDir, _wayPointForward);
        if (toDir.sqrMagnitude < CheckPointDistance * CheckPointDistance || dir < 0 && _lastDir > 0 || dir > 0 && _lastDir < 0)
        {
            return true;
        }
        else
            _lastDir = dir;

        return false;
    }

    /// <summary>
    /// Dive: speed follows the navigator's bonus, and the waypoint tracks the player every frame.
    /// The weapon is switched on when the dive begins. On arrival, speed goes back to MaxSpeed, the
    /// climb state runs at once, and the weapon is switched off.
    /// </summary>
    private void UpdateMoveToTargetState(float dt)
    {
        float speedBonus = 1f;
        // The speed record comes from Init; the guard falls back to full speed. Example: bonus
        // 0.81 with MaxSpeed 50 gives 40.5.
        if(_speedNavigation != null)
            speedBonus = _speedNavigation.speedBonus;
        _speed = speedBonus * MaxSpeed;

        if (_needFindWayPoint)
        {
            _lastDir = 0;
            _weapon.enabled = true;
            _needFindWayPoint = false;
        }

        _wayPoint = AIAirPlaneNavigation.GetTargetPosition(transform.position);
        // The pass test for the dive uses the player's facing direction.
        _wayPointForward = AIAirPlaneNavigation.GetTargetForward();
        if (CheckArrivedWayPoint())
        {
            _speed = MaxSpeed;
            _needFindWayPoint = true;
            _updateState = UpdateMoveToAfterTargetState;
            _updateState(dt);
            _weapon.enabled = false;
        }
    }

    /// <summary>
    /// Climb to a fixed point behind and above the player, captured once on entry. The pass
    /// direction points from that point to the player. On arrival the plane switches to the
    /// approach state and runs it immediately.
    /// </summary>
    private void UpdateMoveToAfterTargetState(float dt)
    {
        if (_needFindWayPoint)
        {
            _needFindWayPoint = false;
            _wayPoint = AIAirPlaneNavigation.GetPostTargetPosition();
            _wayPointForward = AIAirPlaneNavigation.GetTargetPosition() - _wayPoint;
            _lastDir = 0;
        }

        if (CheckArrivedWayPoint())
        {
            _speed = MaxSpeed;
            _needFindWayPoint = true;
            _updateState = UpdateMoveFromTargetState;
            _updateState(dt);
        }
    }

    /// <summary>
    /// Leaves the speed queue and locks a random free approach slot; when none is free, _way is
    /// null and the previous waypoint is kept. On arrival the plane rejoins the speed queue, frees
    /// its slot for others and starts a new dive.
    /// </summary>
    private void UpdateMoveFromTargetState(float dt)
    {
        if (_needFindWayPoint)
        {
            _needFindWayPoint = false;

            AIAirPlaneNavigation.RemoveNavigation(_speedNavigation);
            _way = AIAirPlaneNavigation.LockWayPoint();
            if(_way != null)
            {
                _wayPoint = _way.wayPoint;
                _wayPointForward = AIAirPlaneNavigation.GetTargetPosition() - _wayPoint;
                _lastDir = 0;
            }
        }

        if (CheckArrivedWayPoint())
        {
            AIAirPlaneNavigation.AddNavigation(_speedNavigation);
            AIAirPlaneNavigation.UnLockWayPoint(_way);
            _needFindWayPoint = true;
            _updateState = UpdateMoveToTargetState;
            _updateState(dt);
        }
    }

    /// <summary>
    /// Turns toward _wayPoint under rate limits, rebuilds the rotation from yaw, pitch and roll,
    /// then moves forward by _speed * dt. Yaw follows the horizontal bearing, pitch follows the
    /// elevation, and roll banks into turns, then settles with a shrinking rock.
    /// </summary>
    private void UpdateMoveByWayPoint(float dt)
    {
        Vector3 _toDir = _wayPoint - transform.position;
        Vector3 _toDirLocal = new Vector3(_toDir.x, 0, _toDir.z);
        Vector3 _foward = new Vector3(transform.forward.x, 0, transform.forward.z);
        // Vector3.Angle is unsigned degrees from 0 to 180; the turn direction comes from the bank
        // dot product below.
        float newYawAngle = Mathf.Deg2Rad * Vector3.Angle(_foward, _toDirLocal);
       
        float usingYawAngle = SpeedYaw * dt;

        // The step is the full rate unless the remaining gap is smaller. Example: SpeedYaw 3 and
        // dt 0.02 give 0.06 rad, but a 0.04 rad gap turns only 0.04.
        float usingYawKoef = usingYawAngle;
        if (newYawAngle < usingYawKoef)
            usingYawKoef = newYawAngle;

        // Cross(up, forward) is the horizontal right vector; a positive dot product means the
        // target is to the right, so yaw increases.
        Vector3 bankAngle = Vector3.Cross(Vector3.up, _foward);
        float dotBankAngle = Vector3.Dot(bankAngle, _toDirLocal);

        float signDotBankAngle = 1f;
        if (dotBankAngle < 0)
            signDotBankAngle = -1f;

        _yawAngle += signDotBankAngle * usingYawKoef;

        // The angle from up minus π/2 is 0 for a level target, negative above and positive below.
        // Example: a target straight up gives -π/2.
        float newPitchAngle = Mathf.Deg2Rad * Vector3.Angle(Vector3.up, _toDir) - Mathf.PI / 2f;

        float delPitch = _pitchAngle - newPitchAngle;

        // The Lerp fraction is rate * dt over the gap, so pitch moves about SpeedPitch * dt per
        // frame. Example: rate 3, dt 0.02 and gap 0.3 give t 0.2 and a 0.06 step. Lerp clamps t to
        // 1, so small gaps close exactly.
        float usingPitchAngle = Mathf.Abs(SpeedPitch * dt / delPitch);
        _pitchAngle = Mathf.Lerp(_pitchAngle, newPitchAngle, usingPitchAngle);

        // While yaw still turns at full rate, bank builds against the turn sign, and the settle
        // target is set to 20 to 40 percent of the bank on the opposite side.
        if (usingYawKoef >= usingYawAngle)
        {
            _rollAngle += -signDotBankAngle * usingYawKoef;
            _speedRoll = SpeedRoll * Mathf.Abs(_rollAngle) / MaxAngleRoll;

            _rollZero = -_rollAngle * Random.Range(0.2f, 0.4f);
        }
        else
        {
            // When the roll reaches its settle target, the target flips and shrinks to 50 to 70
            // percent at a slower speed. A target near zero snaps to 0, which ends the rocking.
            if (Mathf.Abs(_rollAngle - _rollZero) < 0.0001f)
            {
                if(Mathf.Abs(_rollZero) < 0.0001f)
                {
                    _rollZero = 0f;
                }
                else
                {
                    _rollZero = -_rollZero * Random.Range(0.5f, 0.7f);
                    _speedRoll = SpeedRoll * Random.Range(0.2f, 0.4f);
                }
            }

            // Uses the same rate-over-gap Lerp as pitch; the default of 1 avoids dividing by zero
            // when the roll is already on target.
            float doSpeed = 1f;
            if (_rollAngle != _rollZero)
                doSpeed = _speedRoll * dt / Mathf.Abs(_rollAngle - _rollZero);

            _rollAngle = Mathf.Lerp(_rollAngle, _rollZero, doSpeed);
        }

        _rollAngle = Mathf.Clamp(_rollAngle, -MaxAngleRoll, MaxAngleRoll);

        // Resetting to identity, then applying yaw, pitch and roll in order, makes the rotation
        // depend only on the three stored angles, so no drift builds up.
        transform.rotation = Quaternion.identity;
        transform.RotateAroundLocal(transform.up, _yawAngle);
        transform.RotateAroundLocal(transform.right, _pitchAngle);
        transform.RotateAroundLocal(transform.forward, _rollAngle);

        transform.position = transform.position + transform.forward * dt * _speed;
    }
}

/// <summary>
/// One approach slot: its index in the navigator's list and its world position.
/// </summary>
public class AttackWay
{
    public int index;
    public Vector3 wayPoint;
}

/// <summary>
/// Per-plane record the navigator rewrites each frame: speedDelay counts closely trailing steps,
/// and speedBonus is the resulting speed multiplier.
/// </summary>
public class SpeedNavigation
{
    public Transform transform;
    public int speedDelay;
    public float speedBonus;
}

/// <summary>
/// Fires bursts from every shooter point of the plane while the player is close ahead. Damage is a
/// sphere overlap at the aim point; muzzle flashes, impact particles and trails are visuals only.
/// </summary>
public class AIAirPlaneWeapon : MonoBehaviour
{
    public GameObject MuzzleFlashModel;
    protected List<MuzzleFlash> _muzzleFlash;
    public ParticleSystem ShootParticle;

    public float MuzzleFlashScale = 1f;
    /// <summary>
    /// An empty value plays no volley sound.
    /// </summary>
    public string ShootSound = string.Empty;
    public float FireSeconds = 1f;

    /// <summary>
    /// Largest distance along the plane's forward axis at which a burst can start.
    /// </summary>
    public float FirstShootDistance = 50f;

    public float BulletRadius = 1f;

    /// <summary>
    /// Seconds between volleys within a burst.
    /// </summary>
    public float ShootDelay = 0.1f;

    public float Damage = 5f;

    public float WaypointDistance = 15f;

    public float TimeCheckAttack = 0.5f;
    private float _timeCheckAttack;

    private float _shootDelay;

    /// <summary>
    /// Player position captured when a burst starts; the burst aims there, not at the moving
    /// player.
    /// </summary>
    private Vector3 _aimTarget;

    /// <summary>
    /// Scatter scale: random x and z offsets of up to Accuracy times the plane-to-aim distance are
    /// added to the impact effect point.
    /// </summary>
    public float Accuracy = 0.5f;
    /// <summary>
    /// Fraction of each shooter's offset from the plane centre carried over to its impact point, so
    /// impacts spread like the guns.
    /// </summary>
    public float RangeTarget = 0.7f;

    /// <summary>
    /// Burst time left; volleys fire only while it is positive.
    /// </summary>
    private float _firingSeconds;
    private bool _canAttack;

    /// <summary>
    /// Created lazily as AIWeaponParametersTemp on first access.
    /// </summary>
    IWeaponParameters CurrentWeaponParameters
    {
        get
        {
            if (_currentWeaponParameters == null)
            {
                _currentWeaponParameters = new AIWeaponParametersTemp();
            }
            return _currentWeaponParameters;
        }
    }
    IWeaponParameters _currentWeaponParameters;

    /// <summary>
    /// Creates one muzzle flash per shooter position of the AIAirPlaneBase below this object,
    /// placed at the shooter origin and scaled by MuzzleFlashScale. The list index matches the
    /// shooter index, which Shoot relies on to pair them.
    /// </summary>
    void Start()
    {
        _firingSeconds = 0f;
        _shootDelay = 0f;
        _canAttack = false;
        _delayTimeCheck = 0f;

        //muzzle flashes
        if (MuzzleFlashModel != null)
        {
            AIAirPlaneBase airPlane = GetComponentInChildren<AIAirPlaneBase>();
            _muzzleFlash = new List<MuzzleFlash>();
            for (int i = 0; i < airPlane.GetShooterPositionCount(); ++i)
            {
                GameObject muzzle = Instantiate(MuzzleFlashModel) as GameObject;
                muzzle.transform.parent = airPlane.GetShooterTransform(i);
                muzzle.transform.localPosition = Vector3.zero;
                muzzle.transform.localScale = Vector3.one * MuzzleFlashScale;
                _muzzleFlash.Add(muzzle.AddComponent<MuzzleFlash>());
            }
        }
    }

    private float _delayTimeCheck;
    private void CheckCanAttack()
    {
        _delayTimeCheck -= Time.deltaTime;

        if (_delayTimeCheck < 0)
        {
            _delayTimeCheck = TimeCheckAttack;
        }

        // dot is the player's distance along the plane's forward axis. dot / distance > 0.8
        // requires the player within about 37 degrees of the nose.
        Vector3 aimTarget = PlayerRoot.Position - transform.position;

        float dot = Vector3.Dot(aimTarget, transform.forward);

        if (dot < FirstShootDistance && dot/aimTarget.magnitude>0.8f)
        {
            // A burst is armed only when the player enters range, so staying in range does not
            // restart it; leaving range clears the flag.
            if (!_canAttack)
            {
                _firingSeconds = FireSeconds;
                _aimTarget = PlayerRoot.Position;
            }
            
            _canAttack = true;
        }
        else
            _canAttack = false;
    }

    void Update()
    {
        CheckCanAttack();

        // While burst time remains, a volley fires whenever the delay drops below zero, then the
        // delay reloads. A delay already spent lets the first volley fire on the burst's first
        // frame.
        if (_firingSeconds > 0)
        {
            _shootDelay -= Time.deltaTime;
            // The clamp keeps burst time between zero and FireSeconds.
            _firingSeconds = Mathf.Clamp(_firingSeconds - Time.deltaTime, 0, FireSeconds);

            if (_shootDelay < 0)
            {
                Shoot();
                _shootDelay = ShootDelay;
            }
        }
    }

    /// <summary>
    /// Fires one volley. For each shooter it checks damage at aimPos, plays the matching muzzle
    /// flash, and spawns an impact particle and a trail toward a scattered point.
    /// </summary>
    void Shoot()
    {
        AIAirPlaneBase airPlane = GetComponentInChildren<AIAirPlaneBase>();
        for (int i = 0; i < airPlane.GetShooterPositionCount(); ++i)
        {
            Vector3 thisShooterPosition = airPlane.GetShooterPosition(i);

            //поправка на прицел
            Vector3 delWeapon = airPlane.transform.position - _aimTarget;
            Vector3 targetWeapon = _aimTarget + delWeapon;
            float delAimTarget = delWeapon.magnitude;  

            Vector3 delPosition = airPlane.GetShooterPosition(i) - airPlane.transform.position;

            targetWeapon.y = _aimTarget.y;
            // targetWeapon works out to the plane's position at the aim height. With fraction 1 at
            // the start of a burst, the aim point starts there and slides to _aimTarget as burst
            // time runs out.
            Vector3 aimPos = Vector3.Lerp(_aimTarget, targetWeapon, _firingSeconds / FireSeconds);
            Vector3  realTargetShooter = aimPos + RangeTarget * delPosition;

            //деактивация прицела
            realTargetShooter.x += Random.Range(0f, 1f) * Accuracy * delAimTarget;
            realTargetShooter.z += Random.Range(0f, 1f) * Accuracy * delAimTarget;
            realTargetShooter.y = aimPos.y;

            //Визуальный эффект 
            Ray bulletRay = new Ray(thisShooterPosition, (aimPos - thisShooterPosition));

            float bulletDistance = float.PositiveInfinity;

            //если попали в игрока
            float hitDistance = 0f;
            int layerMask = 1 << Const.PlayerLayer;

            // Hits are a sphere of BulletRadius at aimPos on the player layer only, not a ray
            // cast. The message goes up from the first collider, carrying all of them;
            // DontRequireReceiver avoids an error when nothing handles it.
            Collider[] colliders = Physics.OverlapSphere(aimPos, BulletRadius, layerMask);

            if (colliders.Length > 0)
            {
                HitDescriptor hitDesc = new HitDescriptor();
                hitDesc.colliders = colliders;
                hitDesc.damage = Damage;
                hitDesc.projectileOwner = WeaponOwner.EnemyAirPlane;
                colliders[0].transform.SendMessageUpwards("OnHit", hitDesc, SendMessageOptions.DontRequireReceiver);

                if (hitDistance < bulletDistance)
                {
                    bulletDistance = hitDistance;
                }
            }

            //муззл
            if (_muzzleFlash != null && i < _muzzleFlash.Count)
            {
                _muzzleFlash[i].transform.right = bulletRay.direction;
                _muzzleFlash[i].Play(bulletRay.direction);
            }

            //shoot particle
            if (ShootParticle != null)
            {
                // The particle is destroyed after its duration.
                ParticleSystem instParticle =
                    (ParticleSystem)Instantiate(ShootParticle, realTargetShooter,
                                                Quaternion.Euler(new Vector3(-90, 0, 0)));

                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_AIRPLANE_SHOOT, realTargetShooter);

                Destroy(instParticle.gameObject, instParticle.duration);
            }

            //trail
            Vector3 shootPos = thisShooterPosition;
            Vector3 targetPos = realTargetShooter;

            BulletTrailFactory.BulletTrailRequest bulletTrailRequest = new BulletTrailFactory.BulletTrailRequest();
            bulletTrailRequest.StartPoint = shootPos;
            bulletTrailRequest.MiddlePoint = shootPos;
            bulletTrailRequest.EndPoint = targetPos;
            bulletTrailRequest.Name = CurrentWeaponParameters.BulletTrailName;

            BulletTrailFactory.Create(bulletTrailRequest);
        }

        //звук
        if (ShootSound != string.Empty)
            MainSingleton.SoundManager.PlaySound(ShootSound, transform.position);
    }
}

/// <summary>
/// Scene singleton that coordinates fighters. It builds AttackWayCount + 1 approach slots fanned
/// around the player's facing, hands them out and takes them back, and caps the battle count at the
/// slot count. Each frame it ranks the speed records to slow planes that follow too closely.
/// </summary>
public class AIAirPlaneNavigation : MonoBehaviour
{
    public float BeforeHeightTarget = 0;

    public float DistanceFromTarget = 200;
    public float DistancePostTarget = 50;
    public float DistanceBeforeTarget = 50;

    public float HeightFromTarget = 40;
    public float HeightPostTarget = 70;
    public float HeightTarget = 10;

    /// <summary>
    /// A float, so the loop bound AttackWayCount + 1 gives 5 slots for 4.
    /// </summary>
    public float AttackWayCount = 4;
    /// <summary>
    /// Half-width of the slot fan, in degrees.
    /// </summary>
    public float MaxAttackAnlge = 30;
    /// <summary>
    /// A record less than this much farther from the player than the one before it counts as
    /// trailing.
    /// </summary>
    public float IntervalAttack = 20;

    /// <summary>
    /// Number of delay steps that would bring speed to zero; 0 or less turns the slowdown off.
    /// </summary>
    public int BaseBonusSpeed = 20;

    private List<AttackWay> _attackWays;
    /// <summary>
    /// Indices of slots not currently locked.
    /// </summary>
    private List<int> _freeWays;
    /// <summary>
    /// Planes in battle, raised by GoInBattle and lowered by LeaveBattle.
    /// </summary>
    private int _countAirPlanes;

    private List<SpeedNavigation> _speedNavigation;

    private static AIAirPlaneNavigation _instance = null;

    /// <summary>
    /// The most recently awakened instance becomes the static one.
    /// </summary>
    void Awake()
    {
        _instance = this;
        _attackWays = new List<AttackWay>();
        _freeWays = new List<int>();
        _speedNavigation = new List<SpeedNavigation>();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Slots are spaced evenly around the player's forward at Start, e.g. 30 degrees and 4 steps
    /// give -30, -15, 0, 15 and 30. Each is DistanceFromTarget out and HeightFromTarget up, and
    /// does not follow the player afterwards.
    /// </summary>
    void Start()
    {
        if (_instance == null)
            return;

        _countAirPlanes = 0;

        float halfRad = Mathf.Deg2Rad * _instance.MaxAttackAnlge;
        float stepRad = 2f * halfRad / _instance.AttackWayCount;

        for (int i = 0; i < AttackWayCount + 1; i++)
        {
            AttackWay newWay = new AttackWay();

            Vector3 thisPlanWayDir = Quaternion.AngleAxis(Mathf.Rad2Deg * (-halfRad + i * stepRad), Vector3.up) * PlayerRoot.Instance.transform.forward;

            newWay.wayPoint = PlayerRoot.Position + thisPlanWayDir * DistanceFromTarget + Vector3.up * HeightFromTarget;
            newWay.index = i;
            _attackWays.Add(newWay);
            _freeWays.Add(i);
        }
    }

    public static bool Exists()
    {
        return _instance != null;
    }

    /// <summary>
    /// Takes a random free slot off the free list; returns null when none is free or the navigator
    /// is absent.
    /// </summary>
    public static AttackWay LockWayPoint()
    {
        if (_instance == null)
            return null;

        if (_instance._freeWays == null || _instance._attackWays == null)
            return null;

        if (_instance._freeWays.Count <= 0)
            return null;

        int radIndexPosInFree = UnityEngine.Random.Range(0, _instance._freeWays.Count);

        int radIndex = _instance._freeWays[radIndexPosInFree];
        _instance._freeWays.RemoveAt(radIndexPosInFree);

        return _instance._attackWays[radIndex];
    }

    /// <summary>
    /// Puts the slot's index back on the free list unless the slot is null, out of range or already
    /// free, so unlocking twice adds no duplicate.
    /// </summary>
    public static void UnLockWayPoint(AttackWay way)
    {
        if (_instance == null)
            return;

        if (_instance._attackWays == null)
            return;
		
		if(_instance._freeWays == null)
            return;

		if (way == null)
            return;

        if (way.index < 0 || way.index >= _instance._attackWays.Count)
            return;

		int pos = _instance._freeWays.FindIndex(item => item == way.index);
        if (pos == -1)
            _instance._freeWays.Add(way.index);
    }

    /// <summary>
    /// Admits planes only while fewer are in battle than there are slots.
    /// </summary>
    public static bool CanBeInBattle()
    {
        if (_instance == null)
            return false;

        if (_instance._attackWays == null)
            return false;

        return _instance._countAirPlanes < _instance._attackWays.Count;
    }

    public static void GoInBattle()
    {
        _instance._countAirPlanes++;
    }

    /// <summary>
    /// Drops the plane's speed record, frees its slot and lowers the battle count.
    /// </summary>
    public static void LeaveBattle(AttackWay way, SpeedNavigation _speedNavigation)
    {
        if (_instance == null)
            return;

        RemoveNavigation(_speedNavigation);

        UnLockWayPoint(way);
        _instance._countAirPlanes--;
    }

    public static Vector3 GetTargetPosition()
    {
        if (_instance == null)
            return new Vector3(0f, 0f, 0f);

        return PlayerRoot.Position;
    }

    /// <summary>
    /// Dive aim point: the player position raised by BeforeHeightTarget while at least
    /// DistanceBeforeTarget away, then by HeightTarget once closer. With the defaults the aim lifts
    /// 10 units when the plane closes within 50.
    /// </summary>
    public static Vector3 GetTargetPosition(Vector3 planePos)
    {

        if (_instance == null)
            return new Vector3(0f, 0f, 0f);

        if ((planePos - PlayerRoot.Position).sqrMagnitude >= _instance.DistanceBeforeTarget * _instance.DistanceBeforeTarget)
            return PlayerRoot.Position + Vector3.up * _instance.BeforeHeightTarget;
        else
            return PlayerRoot.Position + Vector3.up * _instance.HeightTarget;
    }

    public static Vector3 GetTargetForward()
    {
        if (_instance == null)
            return new Vector3(0f, 0f, 0f);

        return PlayerRoot.Instance.transform.forward;
    }

    /// <summary>
    /// A point DistancePostTarget behind the player's facing and HeightPostTarget up.
    /// </summary>
    public static Vector3 GetPostTargetPosition()
    {
        if (_instance == null)
            return new Vector3(0f, 0f, 0f);

        return PlayerRoot.Position - PlayerRoot.Instance.transform.forward * _instance.DistancePostTarget + Vector3.up * _instance.HeightPostTarget;
    }

    public static void AddNavigation(SpeedNavigation speedNavigation)
    {
        if (_instance == null)
            return;

        if (_instance._speedNavigation == null)
            return;

        if (speedNavigation == null)
            return;

        _instance._speedNavigation.Add(speedNavigation);
    }

    public static void RemoveNavigation(SpeedNavigation speedNavigation)
    {
        _instance._speedNavigation.Remove(speedNavigation);
    }

    /// <summary>
    /// Walks the records in the order they were added. A record less than IntervalAttack farther
    /// from the player than the previous one gets one more delay step; otherwise it keeps the same
    /// delay. The bonus is ((Base - delay) / Base) squared, e.g. Base 20 and delay 2 give 0.9²,
    /// which is 0.81.
    /// </summary>
    void Update()
    {
        SpeedNavigation preSpeedNavigation = null;
        foreach (SpeedNavigation speedNavigation in _instance._speedNavigation)
        {
            // A null record or destroyed transform is skipped and does not break the chain.
            if (speedNavigation == null || speedNavigation.transform == null)
                continue; 

            if (preSpeedNavigation != null)
            {
                float delDist = (PlayerRoot.Position - speedNavigation.transform.position).magnitude - (PlayerRoot.Position - preSpeedNavigation.transform.position).magnitude;
                if (delDist < IntervalAttack)
                    speedNavigation.speedDelay = preSpeedNavigation.speedDelay + 1;
                else
                    speedNavigation.speedDelay = preSpeedNavigation.speedDelay;
            }
            else
                speedNavigation.speedDelay = 0;

            if (_instance.BaseBonusSpeed > 0)
                speedNavigation.speedBonus = ((float)(BaseBonusSpeed - speedNavigation.speedDelay) / (float)BaseBonusSpeed);
            else
                speedNavigation.speedBonus = 1f;

            speedNavigation.speedBonus *= speedNavigation.speedBonus;

            preSpeedNavigation = speedNavigation;
        }
    }
}
