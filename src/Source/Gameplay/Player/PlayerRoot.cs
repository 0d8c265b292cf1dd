/*
 * Runs the player root: it places the player, tracks the occupied vantage point, manages the
 * camera binding and the aim limits, and forwards look and animation requests to the child
 * PlayerModel. BindCamera stores the binding and snapshots of its position and target transforms
 * in static fields shared by all instances. ClearLastCameraBinding writes those snapshots back,
 * and FixAngleLimits derives the yaw and pitch limits that the looking-transform methods clamp
 * against. OnEnable caches the model and the "PlayerSettingsRoot" child and subscribes to
 * GameMessenger messages; OnDisable unsubscribes while playing. Subclasses supply the Force*
 * reactions and call UpdateModelLook.
 */
namespace Normandy.Player
{
    using Normandy;
    using UnityEngine;

    internal class PlayerBehaviour_Main : MonoBehaviour
    {
        /// <summary>
        /// Filled lazily through Params; do not read this field directly, or it may still be null.
        /// </summary>
        private PlayerBehaviour_Parameters _parameters;

        /// <summary>
        /// The "PlayerSettingsRoot" child found in OnEnable; its rotation is the aim that every
        /// look method reads and writes.
        /// </summary>
        private Transform _lookingTransform;

        /// <summary>
        /// Angle limits in degrees, recomputed by FixAngleLimits each time a camera is bound;
        /// ChangeLookingTransformRotation and SetCentralLookingTransformRotation clamp against
        /// them.
        /// </summary>
        protected float _maxHorizAngle;
		protected float _minHorizAngle;

		protected float _maxVertAngle;
		protected float _minVertAngle;

        /// <summary>
        /// Static, so one binding and one pair of snapshots exist for all instances; the snapshots
        /// are clones made in BindCamera that keep the bind transforms' original placement.
        /// </summary>
        internal static CameraBinding _lastCameraBinding;
        private static Transform _originalCameraPositionBind;
        private static Transform _originalCameraTargetBind;

        private Vector3 _currentModelLookDirection = Vector3.zero;
        private Vector3 _currentTarget;
        private Vector3 _currentPosition;
        private Vector3 _currentLookDirection;
        public bool _haveCurrenValue = false;

        private ITrajectoryMover _cameraMover;

        /// <summary>
        /// A zero vector means "no target": UpdateModelLook returns without touching the model.
        /// </summary>
        private Vector3 _targetModelLookDirection = Vector3.zero;
        /// <summary>
        /// Lag value; higher means slower turning, and at 0.01 or below the model snaps to the
        /// target.
        /// </summary>
        private float _modelLookLatency = 0f;
        internal PlayerModel _theModel;
        private VantagePoint _currentVP;

        private bool _friendlyFire = false;

        public bool IsBlockingWork = false;
        private bool _needFreezeEndlessMultiplier = false;
        internal PlayerBehaviour_Parameters Params
        {
            get
            {
                if (_parameters == null) _parameters = base.GetComponent<PlayerBehaviour_Parameters>();
                return _parameters;
            }
        }

        public PlayerAnimatedModel PlayerAnimatedModel
        {
            get { return _theModel as PlayerAnimatedModel; } 
        }
        public bool NeedFreezeEndlessMultiplier
        {
            get { return _needFreezeEndlessMultiplier; }
            set
            {
                _needFreezeEndlessMultiplier = value;
            }
        }

        /// <summary>
        /// Returns true only when the closest hit along the screen-centre ray belongs to an
        /// AIBehaviour (found on the collider's root) that is an ally with health above zero. It
        /// returns false when there is no camera, no hit, or a non-character hit.
        /// </summary>
        protected internal bool IsAimingFriend()
        {
            if (!CameraRoot.Exists)
                return false;

            // Find first object in screen center
            Ray ray = CameraRoot.ScreenCenterRay;
            Vector3 camPos = Vector3.zero;
            // Point2SegmentSqrDistance fills camPos from the player position and the ray's first
            // 1000 units; the ray then restarts there, so colliders before that point are not
            // considered.
            TrajectoryUtils.Point2SegmentSqrDistance(PlayerRoot.Position, ray.origin, ray.origin + ray.direction * 1000, ref camPos);
            ray.origin = camPos;
            RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity);
            RaycastHit hit;
            if (hits.Length > 0 && Utils.ClosestRayCastHit(ray.origin, hits, false, out hit))
            {
                AIBehaviour character = hit.collider.transform.root.GetComponent<AIBehaviour>();
                if (character != null)
                    return character.Ally && character.HealthPercentage > 0.0f;
            }

            return false;
        }

        ////////////////////////////////////////////////////////////////////////////////////////////

        internal Transform CameraPositionBind
        {
            get
            {
                return _lastCameraBinding.Positioning.BindPositionTransform;
            }
        }

        internal Transform CameraTargetBind
        {
            get
            {
                return _lastCameraBinding.Positioning.BindTargetTransform;
            }
        }

        /// <summary>
        /// Clearing restores the bind transforms to their snapshots; rebinding the same binding
        /// then takes fresh snapshots and recomputes the angle limits. With no binding, it only
        /// clears.
        /// </summary>
        public void OnResetCamera()
        {
            CameraBinding track = _lastCameraBinding;
            ClearLastCameraBinding();
            if (track != null)
            {
                BindCamera(track);
            }
        }

        /// <summary>
        /// Needs CurrentVP to be set. The arrival animation uses the point's cover type, but the
        /// idle started afterwards is always the sitting one; with the base model the callback runs
        /// at once.
        /// </summary>
        public virtual void TriggerArriveToVP()
        {
            _theModel.DoArriveToCover(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, CurrentVP.CoverType, delegate
                {
                    _theModel.StartIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                                        VantagePoint.CoverTypeEnum.CoverSitting);
                });
        }

        /// <summary>
        /// Teleports camera to bind position.
        /// Camera doesn't interpolate anything.
        /// </summary>
        public void TeleportCamera()
        {
            // ClearLastCameraBinding nulls the field after restoring the transforms, so the
            // binding is reassigned here to keep it. Because the snapshots are not destroyed, they
            // stay usable.
            CameraBinding track = _lastCameraBinding;
            ClearLastCameraBinding();
            _lastCameraBinding = track;
            // update and fix camera from its bind position
            Utils.SetCentralRotation(_lookingTransform, _minHorizAngle, Mathf.Max(_minVertAngle, GetGroundAngle()),
                                     _maxHorizAngle, _maxVertAngle);
            // Calling LateUpdate directly applies the new placement in this frame instead of
            // waiting for Unity's next LateUpdate.
            CameraRoot.Instance.LateUpdate();
        }

        /// <summary>
        /// The (bool) casts use Unity's object check, so destroyed or missing bind transforms are
        /// skipped. The snapshot for a present transform exists, because BindCamera creates one in
        /// that case.
        /// </summary>
        private void ClearLastCameraBinding()
        {
            if (_lastCameraBinding != null)
            {
                if ((bool)_lastCameraBinding.Positioning.BindPositionTransform)
                {
                    _lastCameraBinding.Positioning.BindPositionTransform.position = _originalCameraPositionBind.position;
                    _lastCameraBinding.Positioning.BindPositionTransform.rotation = _originalCameraPositionBind.rotation;
                }
                if ((bool)_lastCameraBinding.Positioning.BindTargetTransform)
                {
                    _lastCameraBinding.Positioning.BindTargetTransform.position = _originalCameraTargetBind.position;
                    _lastCameraBinding.Positioning.BindTargetTransform.rotation = _originalCameraTargetBind.rotation;
                }
            }
            _lastCameraBinding = null;
        }

        internal void BindCamera(CameraBinding bind)
        {
            BindCamera(bind, false);
        }

        internal void BindCamera(CameraBinding bind, bool force)
        {
            BindCamera(bind, force, CurrentVP);
        }

        /// <summary>
        /// The order matters. The old binding is restored from the old snapshots before they are
        /// destroyed. The new binding must be assigned before FixAngleLimits, because
        /// CameraPositionBind reads _lastCameraBinding.
        /// </summary>
        internal void BindCamera(CameraBinding bind, bool force, VantagePoint vp)
        {
            ClearLastCameraBinding();
            if (_originalCameraPositionBind != null)
            {
                Destroy(_originalCameraPositionBind.gameObject);
            }
            if (_originalCameraTargetBind != null)
            {
                Destroy(_originalCameraTargetBind.gameObject);
            }

            _lastCameraBinding = bind;
            if ((bool)bind.Positioning.BindPositionTransform)
            {
                // The snapshot is a whole GameObject clone parented like the original, so it
                // follows the same parent and later holds the original local placement for
                // restoring.
                _originalCameraPositionBind = (Instantiate(bind.Positioning.BindPositionTransform.gameObject) as GameObject).transform;
                _originalCameraPositionBind.position = bind.Positioning.BindPositionTransform.position;
                _originalCameraPositionBind.rotation = bind.Positioning.BindPositionTransform.rotation;
                _originalCameraPositionBind.parent = bind.Positioning.BindPositionTransform.parent;  
            }
            else
            {
                _originalCameraPositionBind = null;
            }

            if ((bool)bind.Positioning.BindTargetTransform)
            {
                _originalCameraTargetBind = (Instantiate(bind.Positioning.BindTargetTransform.gameObject) as GameObject).transform;
                _originalCameraTargetBind.position = bind.Positioning.BindTargetTransform.position;
                _originalCameraTargetBind.rotation = bind.Positioning.BindTargetTransform.rotation;
                _originalCameraTargetBind.parent = bind.Positioning.BindTargetTransform.parent;  
            }
            else
            {
                _originalCameraTargetBind = null;
            }

            FixAngleLimits(vp, CameraPositionBind, ref _maxHorizAngle, ref _minHorizAngle, ref _maxVertAngle, ref _minVertAngle);
            CameraRoot.BindCamera(bind.Positioning, force);
            CameraRoot.BindCameraFOV(bind.FOV, force);
            CameraRoot.FinishInit();
        }

        /// <summary>
        /// Entering refreshes _theModel and may hide the whole player hierarchy if the weapon asks
        /// for it; leaving always makes it visible again. Only the exit path checks that
        /// SoundManager exists before playing a sound.
        /// </summary>
        internal void EnableScope(bool enable)
        {
            if (enable)
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerEnterScope);
                _theModel = GetComponentInChildren<PlayerModel>();
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.HidePlayerInScope)
                {
                    Utils.SetVisibilityForGameObject(gameObject, false);
                }
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_SCOPE_IN);
            }
            else
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerLeaveScope);
                Utils.SetVisibilityForGameObject(gameObject, true);
                if (MainSingleton.SoundManager)
                {
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_SCOPE_OUT);                
                }
            }
        }

        /// <summary>
        /// Clears the static binding left over from any earlier instance before subscribing, so the
        /// first BindCamera starts from restored transforms.
        /// </summary>
        protected virtual void OnEnable()
        {
            _theModel = GetComponentInChildren<PlayerModel>();
            _lookingTransform = transform.FindChild("PlayerSettingsRoot");
            ClearLastCameraBinding();
            GameMessenger.Subscribe(GameMessenger.Messages.ResetCamera, this);
            GameMessenger.Subscribe(GameMessenger.Messages.PlayerRevive, this);
            GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
            GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
            GameMessenger.Subscribe(GameMessenger.Messages.TestWeapon, this);
        }

        protected virtual void OnDisable()
        {
            
            // In edit mode, OnDisable returns before resetting friendly fire or unsubscribing.
            if (!Application.isPlaying) return; 
            // Going through the property hides the friendly-fire HUD message if it is showing.
            FriendlyFire = false;
            GameMessenger.Unsubscribe(GameMessenger.Messages.ResetCamera, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerRevive, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.TestWeapon, this);
        }

        public void OnChangeBlocking()
        {
        }

        public void OnTestWeapon()
        {
            ForceIdleState();
        }

        /// <summary>
        /// Sets transform and rotation for player and all of his children.
        /// </summary>
        public void PlaceTransform(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
            SetLookingTransformRotation(rotation);
        }

        /// <summary>
        /// Requires the current blocking to have a general vantage point; a null one would throw
        /// when its transform is read.
        /// </summary>
        public void PlaceTransformToGeneralVantagePoint()
        {
            VantagePoint gvp = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint;
            PlaceTransform(gvp.transform.position, gvp.transform.rotation);
        }

        /// <summary>
        /// Occupies the blocking's general vantage point, then takes cover unless the point is a
        /// sitting cover or the weapon is a tank; both of those cases use the normal stance.
        /// </summary>
        public void OnCurrentBlockingSwitched()
        {
            VantagePoint vp = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint;
            OccupyVantagePoint(
                vp,
                true
            );

            if (vp.CoverType != VantagePoint.CoverTypeEnum.CoverSitting &&
                PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.TANK)
            {
                ForceTakeCover();
            }
            else
            {
                ForceTakeNormal();
            }
        }

        protected virtual void ForceTakeCover() { }

        protected virtual void ForceTakeNormal() { }

        protected virtual void ForceIdleState() { }

        protected virtual void Update()
        {
        }

        ////////////////////////////////////////////////////////////////////////////////////////////

        internal void SetLookingTransformRotation(Quaternion rotation)
        {
            _lookingTransform.transform.rotation = rotation;
        }

        internal Quaternion GetLookingTransformRotation()
        {
            return _lookingTransform.transform.rotation;
        }

        /// <summary>
        /// Returns gun to default look direction with respect to speed provided
        /// 
        /// Remarks:
        /// - Used when weapon is equipped.
        /// - Direction is get from current vantage point transform.
        /// </summary>
        internal void GoToDefaultLookingTransformRotation(float speed)
        {
            // Moves forward a fraction of the remaining gap each frame. For example, with
            // deltaTime 0.02 and speed 5, 10% of the difference to the vantage point's forward is
            // covered. Requires _currentVP.
            _lookingTransform.transform.forward += (_currentVP.transform.forward - _lookingTransform.transform.forward)*
                                                   Time.deltaTime*speed;
        }

        internal Vector3 GetForwardLookingTransformRotation()
        {
            return _lookingTransform.transform.forward;
        }

        internal void ChangeLookingTransformRotation(float deltaAngleHorz, float deltaAngleVert)
        {
            Utils.ApplyClampedRotationAngles(_lookingTransform, deltaAngleHorz, deltaAngleVert, 
                _minHorizAngle, _minVertAngle, _maxHorizAngle, _maxVertAngle);
        }

        internal void SetCentralLookingTransformRotation()
        {
            Utils.SetCentralRotation(_lookingTransform, _minHorizAngle, _minVertAngle, _maxHorizAngle, _maxVertAngle);
        }

        /// <summary>
        /// Angle between the looking transform's up axis and the direction to the camera snapshot,
        /// minus 90. A camera level with the pivot gives 0, one 45° above gives -45 and one 45°
        /// below gives 45. Without a snapshot, the looking transform's world position vector is
        /// used instead.
        /// </summary>
        private float GetGroundAngle()
        {
            if (_originalCameraPositionBind == null)
            {
                return Vector3.Angle(_lookingTransform.up, _lookingTransform.position) - 90f;     
            }
            return Vector3.Angle(_lookingTransform.up, _originalCameraPositionBind.position - _lookingTransform.position) 
                        - 90f;     
        }

        internal void UpdateModelLookDirection(Vector3 modelLookDirection, AimingParameters aimingParameters)
        {
            _targetModelLookDirection = modelLookDirection;
            // Tank weapons use their own lag value from the same aiming parameters.
            _modelLookLatency = (PlayerWeaponRoot.Type == WeaponType.TANK)?
                aimingParameters.TankModelRotationLag
                    : aimingParameters.ModelRotationLag;
        }

        internal void UpdateModelLookDirection(Vector3 modelLookDirection, float modelLookLatency)
        {
            _targetModelLookDirection = modelLookDirection;
            _modelLookLatency = modelLookLatency;
        }

        internal void ResetModelLookDirection()
        {
            _targetModelLookDirection = Vector3.zero;
            _modelLookLatency = 0;
        }

        public float DirSmooth = 1f;
        
        /// <summary>
        /// Slerp factor = deltaTime * 100 / latency; for example, 0.02 * 100 / 5 = 0.4 of the way
        /// per frame. Vector3.Slerp clamps the factor to 1, so any latency below deltaTime * 100
        /// effectively snaps.
        /// </summary>
        protected void UpdateModelLook()
        {
            if (_targetModelLookDirection.sqrMagnitude < float.Epsilon) return;
            if (_modelLookLatency > 0.01f)
            {
                _currentModelLookDirection
                    = Vector3.Slerp(_currentModelLookDirection, _targetModelLookDirection, Time.deltaTime * 100f / _modelLookLatency);
            }
            else
            {
                _currentModelLookDirection = _targetModelLookDirection;
            }
            _theModel.SetLookDirection(_currentModelLookDirection);
        }

        ////////////////////////////////////////////////////////////////////////////////////////////

        internal Vector3 DeltaOffsetRootMotion
        {
            get
            {
                RootMotionSynchronizer rms = gameObject.GetComponent<RootMotionSynchronizer>();
                return rms == null ? Vector3.zero : rms.DeltaOffsetRootMotion;
            }
        }

        internal Vector3 OffsetRootMotion
        {
            get
            {
                RootMotionSynchronizer rms = gameObject.GetComponent<RootMotionSynchronizer>();
                return rms == null ? Vector3.zero : rms.OffsetRootMotion;
            }
        }

        public VantagePoint CurrentVP { get { return _currentVP; } }

        public virtual bool ReadyToChanngeCover { get { return false; } }

        ////////////////////////////////////////////////////////////////////////////////////////////

        public void SetLookingRotationFromVP(VantagePoint vp)
        {
            Quaternion rotX = Quaternion.AngleAxis(vp.DefaultPitchAngle, Vector3.right);
            Vector3 look = rotX * Vector3.forward;
            look = vp.transform.localToWorldMatrix * look;
            Quaternion rot = Quaternion.LookRotation(look);
            SetLookingTransformRotation(rot);
        }

        /// <summary>
        /// Sets the layer on the destructible object and on each non-null replacement object, so
        /// swapped-in debris keeps the same layer; a null behaviour is ignored.
        /// </summary>
        private void DoPlayerLayerForCover(AIDestructionBehaviour destr, int layer)
        {
            if (destr == null) return;
            destr.gameObject.layer = layer;
            foreach (LevelOfDestruction lod in destr.Destructions)
            {
                if (lod == null || lod.ReplaceObject == null) continue;
                lod.ReplaceObject.layer = layer;
            }
        }

        /// <summary>
        /// Returns the previous point's covers to the destructible layer before moving the new
        /// point's covers to the player layer. A null target only clears the current point, with no
        /// look change and no message.
        /// </summary>
        internal void OccupyVantagePoint(VantagePoint TargetVantagePoint, bool inCover)
        {
            if (_currentVP != null)
            {
                _currentVP.Covers.ForEach((c) => { DoPlayerLayerForCover(c, Const.DestructibleObjectLayer); });
            }
            _currentVP = TargetVantagePoint;

            if (TargetVantagePoint == null)
                return;

            _currentVP.Covers.ForEach((c) => { DoPlayerLayerForCover(c, Const.PlayerLayer); });

            SetLookingRotationFromVP(TargetVantagePoint);

            GameMessenger.Send(GameMessenger.Messages.PlayerOccupiedVantagePoint, TargetVantagePoint);
        }

        /// <summary>
        /// If either argument is null, the limits are left as they were. Otherwise yaw spans the
        /// point's Y angle minus the left angle to plus the right angle, and pitch spans its X
        /// angle minus down to plus up, using the point's overrides when OverrideAiming is set.
        /// </summary>
        private void FixAngleLimits(VantagePoint curVP, Transform posBind,
            ref float maxHorizAngle, ref float minHorizAngle, ref float maxVertAngle, ref float minVertAngle)
        {
            if (curVP == null || posBind == null) return;

            if (curVP.OverrideAiming)
            {
                maxHorizAngle = curVP.transform.eulerAngles.y + curVP.AimingOverrideParams.CameraHorizontalRightAngle;
                minHorizAngle = curVP.transform.eulerAngles.y - curVP.AimingOverrideParams.CameraHorizontalLeftAngle;

                maxVertAngle = curVP.transform.eulerAngles.x + curVP.AimingOverrideParams.CameraVerticalUpAngle;
                minVertAngle = curVP.transform.eulerAngles.x - curVP.AimingOverrideParams.CameraVerticalDownAngle;
            }
            else
            {
                maxHorizAngle = curVP.transform.eulerAngles.y + Params.AimingParameters.CameraHorizontalRightAngle;
                minHorizAngle = curVP.transform.eulerAngles.y - Params.AimingParameters.CameraHorizontalLeftAngle;

                maxVertAngle = curVP.transform.eulerAngles.x + Params.AimingParameters.CameraVerticalUpAngle;
                minVertAngle = curVP.transform.eulerAngles.x - Params.AimingParameters.CameraVerticalDownAngle;
            }

            float detalPosition = -0.1f;
            if (curVP.OverrideLowCameraPoint)
            {
                detalPosition += curVP.LowCameraPoint;
            }
            // Example: bind local (0,1,-3) gives magnitude 3.162 and an angle to back of 18.43°;
            // the -0.1 offset gives asin(0.0316) = 1.81°, so Repeat(-16.62, 360) = 343.38 raises
            // minVertAngle if it is lower.
            Vector3 posLocal = new Vector3( 0f, posBind.localPosition.y, posBind.localPosition.z);
            float angleForward = Vector3.Angle(posLocal, Vector3.back);
            // If the ratio leaves [-1,1], Asin gives NaN. The following comparison is then false
            // and the limit stays unchanged.
            float angleDelta = Mathf.Rad2Deg * Mathf.Asin(-detalPosition / posLocal.magnitude);
            float resultAngle = Mathf.Repeat(-(angleForward - angleDelta), 360);
            if (minVertAngle < resultAngle)
            {
                minVertAngle = resultAngle;
            }

            if (curVP.OverrideHighCameraPoint)
            {
                Vector3 posLocal2 = new Vector3( 0f, posBind.localPosition.y, posBind.localPosition.z);
                float angleForward2 = Vector3.Angle(posLocal2, Vector3.back);
                // Unlike the low bound, this value is not wrapped into [0,360), and it can only
                // lower maxVertAngle.
                float angleDelta2 = Mathf.Rad2Deg * Mathf.Asin((curVP.HighCameraPoint - 0.15f) / posLocal2.magnitude);
                float resultAngle2 = -(angleForward2 - angleDelta2);
                if (maxVertAngle > resultAngle2)
                {
                    maxVertAngle = resultAngle2;
                }
            }
        }

        internal bool FriendlyFire
        {
            get
            {
                return _friendlyFire;
            }
            // The HUD message changes only on a real transition: it is shown when going from off
            // to on and hidden when going from on to off. Setting the same value again only
            // rewrites the field.
            set
            {
                if (_friendlyFire)
                {
                    //  if friendly fire is already set on
                    if (!value)
                        //  and we trying to switch it off - we need to hide the message
                        HUD_Controller.HideMessage(HUD_Message.MessagePriority.HIGH);
                }
                else
                {
                    //  if friendly fire is already set off
                    if (value)
                        //  and we trying to switch it on - we need to show the message
                        HUD_Controller.ShowMessage(HUD_Message.MessagePriority.HIGH, Zenmetor.Localization.Strings.GetString("No Friendly Fire"));
                }

                _friendlyFire = value;
            }
        }

        /// <summary>
        /// Picks a reference side per cover type; other types return ENTER_NONE_ROTATION. Example:
        /// a sitting point facing +Z with the player at z=+5 gives toVP (0,0,-5), an angle of 180
        /// &gt; 120, so ENTER_ROTATION_180; from z=-5 the angle is 0, so no rotation.
        /// </summary>
        public ETypeDirectionEnter CheckEnterType(VantagePoint vp)
        {
            Vector3 vpside = Vector3.zero;
            switch (vp.CoverType)
            {
                case VantagePoint.CoverTypeEnum.CoverSitting:
                    vpside = vp.transform.forward;
                    break;
                case VantagePoint.CoverTypeEnum.CoverStandingRight:
                    vpside = -1 * vp.transform.right;
                    break;
                case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                    vpside = vp.transform.right;
                    break;
            }
            if (vpside == Vector3.zero)
            {
                return ETypeDirectionEnter.ENTER_NONE_ROTATION;
            }
            Vector3 toVP = vp.transform.position - transform.position;
            ETypeDirectionEnter res = ETypeDirectionEnter.ENTER_NONE_ROTATION;
            float angle = Vector3.Angle(toVP, vpside);
            if (angle > 120)
            {
                 res = ETypeDirectionEnter.ENTER_ROTATION_180;
            }
            return res;     
        }
    }
}
