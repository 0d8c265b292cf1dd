/*
 * Runs a slow-motion shot that follows a bullet from the weapon's fire point to the hit point.
 * Init spawns the bullet, derives travel time, starts slow motion, adds an overlay camera for the
 * bullet and precomputes camera poses. Each later Update turns elapsed time into flight progress
 * and samples the configuration curves for time scale, bullet and camera placement and FOV. At
 * progress 1 it marks the hit, may place a blood decal, hides the bullet and calls the finish
 * callback; TimeAfterHit later it restores time and camera settings and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class RifleBulletCamera : BulletCamera {
    private const string DEFAULT_BULLET_NAME = "Resources/3D/Effects/BulletCamera/SuperBullet";
    private const string DEFAULT_BULLET_FX_NAME = "Resources/3D/Effects/weapons/BulletTrailSlowMo_Distort";

    /// <summary>
    /// Camera axes captured when the shot starts; Update applies the per-frame curve offsets along
    /// them, not along the turning camera.
    /// </summary>
    private Vector3 _startForward = Vector3.zero;
    private Vector3 _startRight = Vector3.zero;
    /// <summary>
    /// End position plus the end-of-curve offsets; used for the visibility test, the end rotation
    /// and the gizmos.
    /// </summary>
    private Vector3 _endPositionWithOffset = Vector3.zero;

    private AudioSourceWrapper _flyingBulletAudioSource;

    private BulletCameraConfiguration _data = null;
    private Vector3 _hitPosition;
    private Vector3 _originalPosition;
    private Vector3 _endPosition;
    private float   _fovAtStart;
    private Quaternion _startRotation;
    private Quaternion _endRotation;
    /// <summary>
    /// Switches Update from the flight phase to the after-hit phase.
    /// </summary>
    private bool _isBulletHits = false;
    private Vector3 _bulletStartPosition;
    /// <summary>
    /// Advanced by TimeManager.DeltaTimeScaled; drives the initial turn toward the bullet over
    /// StartTransitionTime.
    /// </summary>
    private float _realTimeAccum = 0f;
    /// <summary>
    /// Also advanced during flight, so it is reset to zero on the hit frame.
    /// </summary>
    private float _realTimeAfterHit = 0f;
    /// <summary>
    /// Advanced by Time.deltaTime and divided by _bulletTravelTime to give flight progress.
    /// </summary>
    private float _realTimeBeforeHit = 0f;
    /// <summary>
    /// Update scales this by TimeManager.TimeScale every frame, and it is written back when the
    /// shot finishes.
    /// </summary>
    private float _fixedDeltaTimeAtStart;
    private float _nearClipPlane;

    private	Camera _bulletCamera;
    private float _bulletTravelTime;
    private float _bulletTravelDistance;

    private bool _isVisibleTargetFromBulletCamera = false;

    /// <summary>
    /// Makes the first Update after Init only clear the flag, so timers start on the following
    /// frame.
    /// </summary>
    private bool _firstUpdate = true;

    protected override void Init() {
        _data = SingletonAsset<BulletCameraConfiguration>.Instance;
        _fovAtStart = CameraRoot.Fov;
        _nearClipPlane = CameraRoot.UnityCamera.nearClipPlane;
        // Camera control stays off for the whole shot and is turned back on in the finish block of
        // Update.
        CameraRoot.SetControl(false);
        CameraRoot.UnityCamera.fieldOfView = _fovAtStart;
        
        // Must run before the travel distance is computed, since it sets _bulletStartPosition.
        SpawnBullet();

        _bulletTravelDistance = (_target.position - _bulletStartPosition).magnitude;
        // For example, 150 units at a speed of 300 gives 0.5 of flight time.
        _bulletTravelTime = _bulletTravelDistance / _data.BulletSpeed;

        TimeManager.RunSlomoEffectImmediately(_data.GameSpeedStart);
        _fixedDeltaTimeAtStart = Time.fixedDeltaTime;

        // bullet camera
        if (_bulletCamera == null) {

            var camera = new GameObject("BulletCamera");
            camera.transform.parent = SingletonMonoBehaviour<CameraRoot>.Instance.transform;
            camera.transform.localPosition = Vector3.zero;
            camera.transform.localRotation = Quaternion.identity;

            _bulletCamera = camera.AddComponent<Camera>();
            // Clearing only depth and culling to the bullet's layer, at depth 1, draws the bullet
            // over the main camera's image.
            _bulletCamera.clearFlags = CameraClearFlags.Depth;
            _bulletCamera.fieldOfView = CameraRoot.UnityCamera.fieldOfView;
            _bulletCamera.cullingMask = 1 << SingletonMonoBehaviour<SuperBullet>.Instance.gameObject.layer;
            _bulletCamera.depth = 1;
        }

        // Needs _target and _data set and the bullet spawned, because it aims the bullet at the
        // hit point.
        CalcCameraParams();
        _firstUpdate = true;
        CameraRoot.PlayBulletCamPostEffect();

        if (_flyingBulletAudioSource == null) {
            _flyingBulletAudioSource = new GameObject("FlyingBulletAudioSource", new[] { typeof(AudioSourceWrapper) }).GetComponent<AudioSourceWrapper>();
            _flyingBulletAudioSource.Init(transform);
        }

        MainSingleton.SoundManager.PlaySound(_flyingBulletAudioSource, SoundManager.SOUND_BULLET_CAM_SFX, 1f);

		GameMessenger.Send(GameMessenger.Messages.BulletCameraStarted);
	}

    void Update() {
        if (_data == null) {
            return;
        }

        if (_firstUpdate) {
            _firstUpdate = false;
            return;
        }

        float dt = TimeManager.DeltaTimeScaled;
        _realTimeAccum += dt;
        _realTimeAfterHit += dt;
        _realTimeBeforeHit += Time.deltaTime;

        // With 0.25 elapsed of a 0.5 flight, progress is 0.5, and it stays at 1 once the travel
        // time has passed. pBT, from the movement curve, drives the position lerps.
        var bulletPassedPercent = Mathf.Clamp01(_realTimeBeforeHit / _bulletTravelTime);
        float pBT = _data.BulletMovementCurve.Evaluate(bulletPassedPercent);
        // Keeps the physics step proportional to the current time scale.
        Time.fixedDeltaTime = _fixedDeltaTimeAtStart * TimeManager.TimeScale;

        // then bullet hit the target
        if (_isBulletHits) {
            float AfterHitPercent = Mathf.Clamp01(_realTimeAfterHit / _data.TimeAfterHit);
            // Progress is 1 here, so the curve is sampled from 1 to 2: halfway through a 3 second
            // TimeAfterHit gives 1.5.
            float slomo = _data.TimeScaleCurve.Evaluate(bulletPassedPercent + AfterHitPercent);					
            slomo              = Mathf.Clamp01(slomo);
            TimeManager.RunSlomoEffectImmediately(slomo);

            // then finish bullet camera
            if (_realTimeAfterHit >= _data.TimeAfterHit) {

                // Restores normal time, the physics step, camera control and the near clip before
                // removing the overlay camera and this component.
                TimeManager.Reset();
                Time.fixedDeltaTime = _fixedDeltaTimeAtStart;

                CameraRoot.SetControl(true);
                CameraRoot.UnityCamera.nearClipPlane = _nearClipPlane;
                DestroyBulletCamera(0.1f); // if bulletcam is running - we must destroy it because we set clearFlags = CameraClearFlags.Depth
                Destroy(this);
				
				GameMessenger.Send(GameMessenger.Messages.BulletCameraFinished);
                return;
            }
        }
        else {
            // Because progress is clamped, this becomes true on the first frame that elapsed time
            // reaches the travel time.
            var isBulletHits = Mathf.Approximately(bulletPassedPercent, 1f);
            if (isBulletHits) {
                _isBulletHits = true;
                _realTimeAfterHit = 0f;

                var slomoAtEnd = _data.TimeScaleCurve.Evaluate(1f);					
                slomoAtEnd = Mathf.Clamp01(slomoAtEnd);
                TimeManager.RunSlomoEffectImmediately(slomoAtEnd);

                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_HIT_BULLET_CAM);
                // show blood spot
                if (_data.BloodSpotDecal) {
                    Vector3 dirToBullet = Vector3.Normalize(_hitPosition - _bulletStartPosition);
                    // The center sits beyond the hit point, further along the bullet's path, by
                    // BloodSpotDirectionOffset.
                    Vector3 circleCenter = _hitPosition + (dirToBullet * _data.BloodSpotDirectionOffset);
                    // With a projection radius of 5 and a decal X scale of 0.2, the corners lie 1
                    // unit from the center on each axis.
                    float circleRadius = _data.BloodSpotProjectionRadius * _data.BloodSpotDecal.transform.localScale.x;

                    Vector3 centerHeightOffset = Vector3.zero;
                    List<Vector3> points = new List<Vector3>();
                    List<Vector3> normals = new List<Vector3>();

                    Vector3 pr, nr;

                    Vector3 point = circleCenter + centerHeightOffset;
                    bool b = CalcBloodSpotProjectionPoint(point, circleRadius, out pr, out nr);
                    if (b) {
                        points.Add(pr);
                        normals.Add(nr);
                    }

                    point = circleCenter + centerHeightOffset + Vector3.forward * circleRadius + Vector3.right * circleRadius;
                    b = CalcBloodSpotProjectionPoint(point, circleRadius, out pr, out nr);
                    if (b) {
                        points.Add(pr);
                        normals.Add(nr);
                    }

                    point = circleCenter + centerHeightOffset - Vector3.forward * circleRadius + Vector3.right * circleRadius;
                    b = CalcBloodSpotProjectionPoint(point, circleRadius, out pr, out nr);
                    if (b) {
                        points.Add(pr);
                        normals.Add(nr);
                    }

                    point = circleCenter + centerHeightOffset - Vector3.forward * circleRadius - Vector3.right * circleRadius;
                    b = CalcBloodSpotProjectionPoint(point, circleRadius, out pr, out nr);
                    if (b) {
                        points.Add(pr);
                        normals.Add(nr);
                    }

                    point = circleCenter + centerHeightOffset + Vector3.forward * circleRadius - Vector3.right * circleRadius;
                    b = CalcBloodSpotProjectionPoint(point, circleRadius, out pr, out nr);
                    if (b) {
                        points.Add(pr);
                        normals.Add(nr);
                    }

                    bool showBloodSpot = points.Count > 0;
                    if (showBloodSpot) {
                        Vector3 projectionPoint = Vector3.zero;
                        Vector3 normal = Vector3.zero;
                        float height = 0;
                        foreach (var vec in points) {
                            height += vec.y;
                        }
                        foreach (var vec in normals) {
                            normal += vec;
                        }
                        height /= points.Count;
                        height += 0.03f;// hack for avoid of decal overblending on the terain (IOS only!)					
                        projectionPoint = new Vector3(points[0].x, height, points[0].z);

                        normal /= normals.Count;
                        normal.Normalize();
                        // The averaged normal becomes the decal's up axis; on flat ground the
                        // forward axis, Cross(forward, up), points along negative X.
                        var cross = Vector3.Cross(Vector3.forward, normal);
                        Quaternion r = Quaternion.LookRotation(cross, normal);

                        Instantiate(_data.BloodSpotDecal, projectionPoint, r);
                    }
                }

                // hide bullet
                DestroyBullet();
                CameraRoot.ClearBulletCamPostEffect();
                // The finish callback fires at the moment of impact, before the after-hit slow
                // motion ends.
                if (_onFinish != null) {
                    _onFinish();
                }
            }
            else {
                var slomo = _data.TimeScaleCurve.Evaluate(bulletPassedPercent);					
                slomo = Mathf.Clamp01(slomo);
                TimeManager.RunSlomoEffectImmediately(slomo);
            }

            // lerp bullet from the gun to target
            if (SuperBullet.Visible) {
                SingletonMonoBehaviour<SuperBullet>.Instance.transform.position = Vector3.Lerp(_bulletStartPosition, _hitPosition, pBT);

                // Spin is proportional to distance per frame: speed 300 over a 0.02 second frame
                // gives 6, times -200 is -1200 degrees.
                var realMovingVector = _data.BulletSpeed * Time.deltaTime;
                var rotAngle = realMovingVector * _data.BulletRotateRate;
                SingletonMonoBehaviour<SuperBullet>.Instance.transform.rotation *= Quaternion.AngleAxis(rotAngle, Vector3.forward);
            }
        }


        // The camera slides from its start to _endPosition by pBT, then gets the curve offsets
        // along the axes captured at start.
        transform.position = Vector3.Lerp(_originalPosition, _endPosition, pBT);
        float offset1  = _isVisibleTargetFromBulletCamera ? _data.CameraOffsetXCurve.Evaluate(bulletPassedPercent) : _data.CameraOffsetXCurve2.Evaluate(bulletPassedPercent);
        float offset2  = _data.CameraOffsetYCurve.Evaluate(bulletPassedPercent);
        float offset2d = _data.CameraOffsetZCurve.Evaluate(bulletPassedPercent);

        Vector3 velocity2d = _startForward * offset2d;
        Vector3 velocity1  = _startRight * offset1;
        Vector3 velocity2  = Vector3.up * offset2;
        Vector3 finalVelocity = velocity2d + velocity2 + velocity1;
        transform.position += finalVelocity;

        // Turns from the start rotation over StartTransitionTime toward the bullet, or, once it is
        // hidden, toward the first target collider's center; otherwise the rotation is left alone.
        var startTransitionTimePercent = Mathf.Clamp01(_realTimeAccum / _data.StartTransitionTime);
        if (SuperBullet.Visible) {
            Quaternion look = Quaternion.LookRotation(SingletonMonoBehaviour<SuperBullet>.Instance.transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(_startRotation, look, startTransitionTimePercent);
        }
        else if (_target.colliders != null && _target.colliders.Length > 0 && _target.colliders[0] != null) { 
            var tPos = _target.colliders[0].bounds.center;
            Quaternion lookTarget     = Quaternion.LookRotation(tPos - transform.position);
            transform.rotation        = Quaternion.Slerp(_startRotation, lookTarget, startTransitionTimePercent);
        }

        var fov = _data.CameraFovCurve.Evaluate(bulletPassedPercent);
        CameraRoot.UnityCamera.fieldOfView = fov;
        _bulletCamera.fieldOfView = fov;
    }

    /// <summary>
    /// Samples the NavMesh within twice the radius and, from the lower of point and the sample,
    /// raycasts straight down, ignoring the enemy, ally, enemy tank, tagging, destructible object
    /// and player layers. A ray hit supplies point and normal; otherwise the NavMesh normal is
    /// used, or up if it is zero. Returns true exactly when the NavMesh sample succeeds.
    /// </summary>
    private bool CalcBloodSpotProjectionPoint(Vector3 point, float radius, out Vector3 resultPoint, out Vector3 resultNormal) {
        NavMeshHit navHit;
        bool ib = NavMesh.SamplePosition(point, out navHit, 2 * radius, -1);
        resultPoint = Vector3.zero;
        resultNormal = Vector3.zero;
        var hit = false;
        if (ib) {
            var p = point.y < navHit.position.y ? point : navHit.position;
            var n = navHit.normal != Vector3.zero ? navHit.normal : Vector3.up;
            RaycastHit rh;
            var layerMask = ~((1 << Const.EnemyLayer) | (1 << Const.AllyLayer) | (1 << Const.EnemyTankLayer) | (1 << Const.TaggingLayer) | (1 << Const.DestructibleObjectLayer) | (1 << Const.PlayerLayer));
            var ib2 = Physics.Raycast(p, Vector3.down, out rh, Mathf.Infinity, layerMask);
            var _p = p;
            var n_ = n;
            if (ib2) {
                _p = rh.point;
                n_ = rh.normal;
            }
            resultPoint = _p.y < p.y ? _p : p;
            resultNormal = n_;
            hit = ib || ib2;
        }

        return hit;
    }

    /// <summary>
    /// _endPosition lies on the line from the hit point to the camera, CamHitOffset2d from the hit:
    /// a camera 50 units away with an offset of 7.5 ends 7.5 units from the hit. End offsets use
    /// the curves' values at 1.
    /// </summary>
    private void CalcCameraParams() {
        _originalPosition = transform.position;
        _hitPosition = _target.position;
        Vector3 dir = transform.position - _hitPosition;
        dir.y = 0;
        dir.Normalize();
        Vector3 offset = Vector3.zero;
        float offsetX = _data.CameraOffsetXCurve.Evaluate(0f);
        float offsetY = _data.CameraOffsetYCurve.Evaluate(0f);
        offset += new Vector3(-dir.z, 0, dir.x) * offsetX;
        offset += Vector3.up * offsetY;

        _endPosition = _hitPosition + (transform.position - _hitPosition).normalized * _data.CamHitOffset2d;
        float offsetX_end  = _data.CameraOffsetXCurve.Evaluate(1f);
        float offsetY_end  = _data.CameraOffsetYCurve.Evaluate(1f);
        float offsetZ_end  = _data.CameraOffsetZCurve.Evaluate(1f);

        _startForward = transform.forward;
        _startRight = transform.right;

        Vector3 velocity3 = transform.forward * offsetZ_end;
        Vector3 velocity1  = transform.right * offsetX_end;
        Vector3 velocity2  = Vector3.up * offsetY_end;
        Vector3 finalVelocity = velocity3 + velocity2 + velocity1;

        _endPositionWithOffset = _endPosition + finalVelocity;
        _endRotation = Quaternion.LookRotation((_hitPosition - _endPositionWithOffset).normalized);

        // Visibility is forced false when additional particle effects are disabled or the maximum
        // shader LOD is below 400; otherwise the hit point must be in view from the end pose and
        // not blocked by a linecast.
        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects == NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED || Shader.globalMaximumLOD < 400) {
            _isVisibleTargetFromBulletCamera = false;
        }
        else {
            _isVisibleTargetFromBulletCamera = Utils.PointVisibleInCamera(_hitPosition, CameraRoot.UnityCamera, _endPositionWithOffset, _endRotation);
            if (_isVisibleTargetFromBulletCamera) {
                var layerMask = ~((1 << Const.EnemyLayer) | (1 << Const.AllyLayer) | (1 << Const.EnemyTankLayer) | (1 << Const.TaggingLayer) | (1 << Const.DestructibleObjectLayer) | (1 << Const.PlayerLayer));
                _isVisibleTargetFromBulletCamera = !Physics.Linecast(_endPositionWithOffset, _hitPosition, layerMask);
            }
        }


        _startRotation = transform.rotation;
        SingletonMonoBehaviour<SuperBullet>.Instance.transform.LookAt(_hitPosition);
    }

    /// <summary>
    /// Editor gizmos: red for the offset end position, yellow for the hit point, blue for the end
    /// position.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(_endPositionWithOffset, Vector3.one * 0.2f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(_hitPosition, Vector3.one * 0.2f);
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(_endPosition, Vector3.one * 0.2f);
    }

    /// <summary>
    /// Casts rays from the camera root forward and toward each corner, up to the bullet's distance.
    /// Only if every ray hits does it use the farthest hit plus 0.1, raised to the saved near clip
    /// if lower, and keeping the current value if between them: saved 0.3, current 1.0 and a hit at
    /// 0.5 give 0.6, so 1.0 is returned.
    /// </summary>
    private float CalcCameraNearClipPlane() {
        var nearClip = CameraRoot.UnityCamera.nearClipPlane;
        var farCorners = Util.CameraNearClipPlaneCorners(CameraRoot.UnityCamera);
        var startPos = SingletonMonoBehaviour<CameraRoot>.Instance.transform.position;
        var forward = SingletonMonoBehaviour<CameraRoot>.Instance.transform.forward;
        if (SingletonMonoBehaviour<SuperBullet>.Exists) { // if SuperBullet was killed - we'll keep current nearClipPlane
            var dist = (SingletonMonoBehaviour<SuperBullet>.Instance.transform.position - startPos).magnitude;
            var hits = new List<RaycastHit>();
            RaycastHit hit;
            if (Physics.Raycast(startPos, forward, out hit, dist)) {
                hits.Add(hit);
                bool hitOk = true;
                for (int i = 0; i < farCorners.Length && hitOk; ++i) {
                    hitOk = Physics.Raycast(startPos, farCorners[i] - startPos, out hit, dist);
                    if (hitOk) {
                        hits.Add(hit);
                    }
                }
            }

            if (hits.Count == farCorners.Length + 1) { // there are hits for all current points on superbullet
                float res = 0;
                for (int i = 0; i < hits.Count; ++i) {
                    var d = (startPos - hits[i].point).magnitude;
                    if (d > res) {
                        res = d;
                    }
                }
                var newNearClip = res + 0.1f;
                if (newNearClip < _nearClipPlane) {
                    newNearClip = _nearClipPlane;
                }
                else if (newNearClip < nearClip) { // ignore if superbullet is going into the player
                    newNearClip = nearClip;
                }
                nearClip = newNearClip;
            }
        }
        return nearClip;
    }

    private void SpawnBullet() {
        // The bullet starts at the current weapon's fire dummy position and rotation.
        var fireDummy = PlayerWeaponRoot.CurrentWeaponBehaviour.FireDummy;
        _bulletStartPosition = fireDummy.position;

        SuperBullet.Init(fireDummy.position, fireDummy.rotation);
        SuperBullet.Show();
    }

    private void DestroyBullet() {
        if (_flyingBulletAudioSource != null) {
            // Fades the flying sound out over 0.5 seconds, then hides the bullet.
            _flyingBulletAudioSource.Stop(0.5f);
        }
        SuperBullet.Hide();
    }

    private void DestroyBulletCamera(float delayInSeconds) {
        if (_bulletCamera != null) {
            Destroy(_bulletCamera.gameObject, delayInSeconds);
        }
    }
}
