using UnityEngine;

namespace Normandy.Player
{
    /// <summary>
    /// The player's behaviour as a state machine: the current PlayerState ticks every frame and changes the state
    /// (ChangeState) on input and events; hits on the player go to it. When the behaviour is switched on (a blocking
    /// starts) the player goes to the blocking's vantage point; when it is switched off the player parks.
    /// </summary>
    internal class PlayerBehaviour_MainFlow : PlayerBehaviour_Main
    {
        private PlayerState _state;
        private EPose _lastPose = EPose.NORMAL;
        private float _playerAvoidsFightTimer;

        // the pose of the state before the current one
        public EPose LastPose
        {
            get { return _lastPose; }
        }

        public float PlayerAvoidsFightTimer
        {
            get { return _playerAvoidsFightTimer; }
        }

        public override bool ReadyToChanngeCover
        {
            get { return _state != null && _state.ReadyToChanngeCover; }
        }

        public bool IsInCover()
        {
            return _state != null && _state.Pose == EPose.COVER;
        }

        public void ChangeState<T>(EPose pose) where T : PlayerState, new()
        {
            ChangeState<T>(pose, null, false);
        }

        public void ChangeState<T>(EPose pose, object param) where T : PlayerState, new()
        {
            ChangeState<T>(pose, param, false);
        }

        // a state changes only while the behaviour is on, unless forced
        public void ChangeState<T>(EPose pose, object param, bool force) where T : PlayerState, new()
        {
            if (!force && !enabled)
            {
                return;
            }

            T next = new T();
            next.Setup(this, pose, param);

            PlayerState previous = _state;
            _state = null;
            if (previous != null)
            {
                previous.Exit();
            }

            _lastPose = previous != null ? previous.Pose : EPose.NORMAL;
            _state = next;
            next.Enter();
        }

        public void StartTransition(TransitionProfile profile)
        {
            ChangeState<State_TRANSITION>(_state != null ? _state.Pose : EPose.NORMAL, profile, true);
        }

        public void DoIdleInCoverForce()
        {
            ChangeState<State_IDLE>(EPose.COVER, null, true);
        }

        protected override void ForceTakeCover()
        {
            ChangeState<State_IDLE>(EPose.COVER, null, true);
        }

        protected override void ForceTakeNormal()
        {
            ChangeState<State_IDLE>(EPose.NORMAL, null, true);
        }

        protected override void ForceIdleState()
        {
            ChangeState<State_IDLE>(_state != null && _state.Pose == EPose.COVER ? EPose.COVER : EPose.NORMAL, null, true);
        }

        // from one pose to another: taking cover or standing up plays on the model; into the scope and out of it is
        // at once; onEnd is called when the pose is reached
        public void PerformPoseTransitionNotsafely(EPose fromPose, EPose toPose, bool immediately, PlayerModel.AnimationEndedDelegate onEnd)
        {
            bool inScope = SingletonMonoBehaviour<PlayerRoot>.Exists && SingletonMonoBehaviour<PlayerRoot>.Instance.IsPlayerInScope;
            if (toPose == EPose.SCOPE && !inScope)
            {
                EnableScope(true);
            }
            else if (toPose != EPose.SCOPE && inScope)
            {
                EnableScope(false);
            }

            VantagePoint.CoverTypeEnum coverType = CurrentVP != null ? CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone;
            if (immediately || _theModel == null || coverType == VantagePoint.CoverTypeEnum.CoverNone
                || (fromPose == EPose.COVER) == (toPose == EPose.COVER))
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }

            if (toPose == EPose.COVER)
            {
                _theModel.DoTakeCover(PlayerWeaponRoot.GripType, coverType, onEnd);
            }
            else
            {
                _theModel.DoStand(PlayerWeaponRoot.GripType, coverType, onEnd);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ChangeState<State_TELEPORT_TO_VP>(EPose.NORMAL, null, true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (!(_state is State_PARK))
            {
                ChangeState<State_PARK>(EPose.NORMAL, null, true);
            }
            _playerAvoidsFightTimer = 0f;
        }

        protected override void Update()
        {
            base.Update();

            if (_state != null)
            {
                _state.Tick();
            }

            if (IsBlockingWork && _state != null && _state.IsPlayerAvoidingFight)
            {
                _playerAvoidsFightTimer += Time.deltaTime;
            }
            else
            {
                _playerAvoidsFightTimer = 0f;
            }

            if (_theModel != null)
            {
                UpdateModelLook();
            }
        }

        // OnHit comes up from the player's colliders
        private void OnHit(HitDescriptor hitDescriptor)
        {
            if (_state != null)
            {
                _state.OnHit(hitDescriptor);
            }
        }

        public void OnPlayerRevive()
        {
            if (_state is State_STATIONARY_DEATH)
            {
                ChangeState<State_STATIONARY_REVIVE>(_state.Pose, null, true);
            }
        }
    }
}
