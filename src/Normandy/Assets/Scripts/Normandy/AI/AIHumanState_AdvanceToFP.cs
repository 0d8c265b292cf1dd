/*
 * Moves an AI human to a chosen fire point in phases while a NavMeshAgent plans the path. Tick
 * stores the path corners each frame and runs the handler for the current _phase; animation end
 * callbacks move the phase forward. The Beginning phase turns toward the path while the start-run
 * animation speeds the agent up. The Middle phase runs, and may strafe and shoot while a coroutine
 * fires shots. The Ending phase turns off the agent and slides the transform onto the point, and
 * Finished snaps to it and hands over to AIHumanState_FirepointLoop. _mode sets agent speed in
 * ChangeSpeed, and _speed also drives the Ending slide, so Enter must run before Tick.
 */
namespace Normandy.AIHuman
{
    using UnityEngine;

    /// <summary>
    /// AIHumanState_AdvanceToFP
    /// </summary>
    internal class AIHumanState_AdvanceToFP : AIHumanState_Base
    {
        /// <summary>
        /// EPhase
        /// </summary>
        private enum EPhase
        {
            None,
            Beginning,
            Middle,
            Ending,
            /// <summary>
            /// Reached either on the first evaluated tick when the path has fewer than two corners,
            /// or from the EndRun animation callback set up in SetMode.
            /// </summary>
            Finished
        }

        /// <summary>
        /// ERunningMode
        /// </summary>
        private enum ERunningMode
        {
            /// <summary>
            /// Initial mode; ChangeSpeed has no case for it, so the agent keeps whatever speed it
            /// already had until SetMode picks another mode.
            /// </summary>
            None,
            StartRunning,
            Running,
            EndRunning,
            Crouch,
            ShootStrafe
        }

        /// <summary>
        /// _initialPathLength
        /// </summary>
        private float _initialPathLength;

        /// <summary>
        /// _fpToGo
        /// </summary>
        private AIHumanFirePoint_Base _fpToGo;

        /// <summary>
        /// _advanceType
        /// </summary>
        private EAdvanceType _advanceType;

        /// <summary>
        /// _willShoot
        /// </summary>
        private bool _willShoot;

        /// <summary>
        ///_willReload
        /// </summary>
        private bool _willReload;

        /// <summary>
        /// AIHumanState_AdvanceToFP(AIHumanFirePoint_Base, EAdvanceType)
        /// </summary>
        /// <param name="FP">AIHumanFirePoint_Base FP</param>
        /// <param name="advanceType">EAdvanceType advanceType</param>
        public AIHumanState_AdvanceToFP(AIHumanFirePoint_Base FP, EAdvanceType advanceType)
        {
            this._fpToGo = FP;
            this._advanceType = advanceType;
        }

        /// <summary>
        /// Enter()
        /// </summary>
        public override void Enter()
        {
            // Frees the old fire point in the Hivemind only when heading to a different one, so
            // re-entering toward the same point keeps its claim.
            if ((null != this.Beh.CurrentFP) && (this.Beh.CurrentFP != this._fpToGo))
            {
                this.Beh.Hivemind.ReleaseFirepoint(this.Beh.CurrentFP);
            }

            this.Beh.CurrentFP = this._fpToGo;
            // Resetting this counter matters to FirepointLoop, which only considers grenade,
            // charge or random advance once it reaches MinShootingSequences again.
            this.Beh.ShootingParameters.ShootingSequencesCounter = 0;
            // The agent is enabled here and disabled again either at the start of the Ending phase
            // or in Exit.
            this.Beh.NavAgent.enabled = true;
            this.Beh.NavAgent.SetDestination(this.Beh.CurrentFP.transform.position);
            // Zero means "not measured yet"; Tick replaces it with the first path length it reads
            // once the path is no longer pending.
            _initialPathLength = 0.0f;
            // Random.value lies in [0, 1], so a ShootingProbability of 0.3 gives a 30% chance that
            // this advance may strafe and shoot; allies always may.
            _willShoot = UnityEngine.Random.value < this.Beh.Params.advanceToFPParameters.ShootingProbability;
            if (this.Beh.Ally)
            {
                _willShoot = true;
            }

            _willReload = false;
            // Starting from None makes the first evaluated tick decide whether there is any
            // distance to cover before any animation starts.
            _phase = EPhase.None;

            // Plays idle with an empty end callback while the path is still being computed.
            this.Beh.Model.DoIdle(
                delegate
                {
                });
        }

        /// <summary>
        /// Tick()
        /// </summary>
        public override void Tick()
        {
            // With no fire point to move to, the state gives up at once and returns to the fire
            // point loop.
            if (null == this.Beh.CurrentFP)
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
                return;
            }

            var navAgent = this.Beh.NavAgent;
            // While the path is pending its corners are not ready yet, so nothing is read or moved
            // this frame.
            if (navAgent.pathPending)
            {
                return;
            }

            // Kept in a field because the phase helpers, RecommendedShootStrafeDirection and the
            // ShootingLoop coroutine all read the latest corners.
            this.navPathCorners = navAgent.path.corners;
            var remainingPath = Utils.CurveLength(this.navPathCorners); // the length of remaining path.

            // Because zero is the "unset" marker, a measured length of 0 is taken again on later
            // ticks until a non-zero length appears.
            if (UnityEngine.Mathf.Approximately(_initialPathLength, 0.0f))
            {
                _initialPathLength = remainingPath;
            }

            switch (_phase)
            {
                case EPhase.None:
                    // Two or more corners mean there is a next point to head for, and later code
                    // indexes corner [1]; a single corner means the agent is already at the
                    // destination.
                    if (1 < this.navPathCorners.Length)
                    {
                        _phase = EPhase.Beginning;
                        StartPhase_Beginning();
                    }
                    else
                    {
                        _phase = EPhase.Finished;
                    }

                    break;
                case EPhase.Beginning:
                    UpdatePhase_Beginning();
                    break;
                case EPhase.Middle:
                    UpdatePhase_Middle(remainingPath);
                    break;
                case EPhase.Ending:
                    UpdatePhase_Ending();
                    break;
                case EPhase.Finished:
                    // Snaps exactly onto the fire point, since the Ending slide only closes a
                    // fraction of the gap per frame.
                    Beh._transform.position = this._fpToGo.transform.position;
                    this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
                    // Returning here skips ChangeSpeed and the speech update on the tick that
                    // hands over to the next state.
                    return;
            }

            // Update speed.
            this.ChangeSpeed(navAgent);

            // Speech timing is only advanced for non-allies, as in FirepointLoop.
            if (!this.Beh.Ally)
            {
                this.Beh.SpeechTiming.UpdateSpeechTiming();
            }
        }

        /// <summary>
        /// ChangeSpeed(NavMeshAgent)
        /// </summary>
        /// <param name="navAgent">NavMeshAgent navAgent</param>
        private void ChangeSpeed(UnityEngine.NavMeshAgent navAgent)
        {
            switch (_mode)
            {
                case ERunningMode.StartRunning:
                    // A negative animation length is replaced by one second before it is used as a
                    // divisor below.
                    _animatioLenght = _animatioLenght < 0.0f ? 1.0f : _animatioLenght;
                    // Constant acceleration that covers BeginningPhaseLengthMeters over the
                    // animation: from d = a·t²/2 it follows that a = 2d/t², so 3 m over 1.5 s
                    // gives a ≈ 2.67 m/s².
                    var a = 2.0f * this.Beh.Params.advanceToFPParameters.BeginningPhaseLengthMeters / ((float)_animatioLenght * _animatioLenght);
                    _speed += a * UnityEngine.Time.deltaTime;
                    // Speed is capped at running speed scaled by the model's animation speed, so
                    // the start-run can never overshoot the Running mode speed.
                    if (_speed > this.Beh.Params.advanceToFPParameters.SpeedRunning * this.Beh.Model.TargetAnimationsSpeed)
                    {
                        _speed = this.Beh.Params.advanceToFPParameters.SpeedRunning * this.Beh.Model.TargetAnimationsSpeed;
                    }

                    navAgent.speed = _speed;
                    break;
                case ERunningMode.EndRunning:
                    _animatioLenght = _animatioLenght < 0.0f ? 1.0f : _animatioLenght;
                    // Deceleration is proportional to the current speed, so each frame removes the
                    // fraction dt/T; with T = 1 s and dt = 0.02 s the speed drops by 2% per frame.
                    var a2 = -_speed / _animatioLenght;
                    _speed += a2 * UnityEngine.Time.deltaTime;
                    // Clamps at zero in case a long frame makes dt larger than the animation
                    // length.
                    if (_speed < 0.0f)
                    {
                        _speed = 0.0f;
                    }

                    // The agent is already disabled in this mode, but _speed itself still sets how
                    // far UpdatePhase_Ending slides each frame.
                    navAgent.speed = _speed;
                    break;
                case ERunningMode.Running:
                    this.Beh.NavAgent.speed = this.Beh.Params.advanceToFPParameters.SpeedRunning * this.Beh.Model.TargetAnimationsSpeed;
                    break;
                case ERunningMode.Crouch:
                    this.Beh.NavAgent.speed = this.Beh.Params.advanceToFPParameters.SpeedCrouch * this.Beh.Model.TargetAnimationsSpeed;
                    break;
                case ERunningMode.ShootStrafe:
                    // Strafing moves at half the configured strafe speed.
                    this.Beh.NavAgent.speed = this.Beh.Params.advanceToFPParameters.SpeedStrafeLeftRight * 0.5f * this.Beh.Model.TargetAnimationsSpeed;
                    break;
            }
        }

        /// <summary>
        /// Exit()
        /// </summary>
        public override void Exit()
        {
            // Returns the advance ticket taken from the Hivemind and leaves the agent off, so only
            // direct transform writes move the character afterwards.
            this.Beh.Hivemind.ReleaseAdvanceTicket(this.Beh);
            this.Beh.NavAgent.enabled = false;
        }

        /// <summary>
        /// SetMode(ERunningMode, EDirections)
        /// </summary>
        /// <param name="new_mode">ERunningMode new_mode</param>
        /// <param name="direction">EDirections direction</param>
        private void SetMode(ERunningMode new_mode, EDirections direction)
        {
            // Repeated calls with the current mode do nothing, so UpdatePhase_Middle can call this
            // every tick without restarting animations; this also means the strafe direction
            // cannot change while already strafing.
            if (new_mode == _mode)
            {
                return;
            }

            switch (new_mode)
            {
                case ERunningMode.StartRunning:
                    // StartRun returns the animation length that ChangeSpeed uses for
                    // acceleration, and its end callback is the only way the phase moves from
                    // Beginning to Middle.
                    _animatioLenght = this.Beh.Model.StartRun(
                        delegate
                        {
                            _phase = EPhase.Middle;
                        });
                    break;
                case ERunningMode.Running:
                    this.Beh.Model.Run();
                    break;
                case ERunningMode.EndRunning:
                    // The EndRun length sets the deceleration time, and its callback marks the
                    // phase Finished so the next Tick snaps onto the point.
                    _animatioLenght = this.Beh.Model.EndRun(
                        delegate
                        {
                            _phase = EPhase.Finished;
                        });
                    break;
                case ERunningMode.Crouch:
                    this.Beh.Model.StartCrouch();
                    break;
                case ERunningMode.ShootStrafe:
                    switch (direction)
                    {
                        case EDirections.None:
                            // Returns before _mode is written, so asking to strafe with no
                            // direction leaves the previous mode in place.
                            return;
                        case EDirections.Left:
                            this.Beh.Model.StartStrafeLeft();
                            break;
                        case EDirections.Right:
                            this.Beh.Model.StartStrafeRight();
                            break;
                    }

                    // Starts a looped standing shoot animation and a walking idle pose; the shots
                    // themselves come from the ShootingLoop coroutine.
                    this.Beh.Model.StartShootingLooped(AIHuman_ShootPoseType.PoseStanding);
                    this.Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseWalk, 0.0f);
                    // Bumping the id makes any earlier ShootingLoop coroutine stop after its
                    // current wait instead of running alongside the new one.
                    ++this._shootingLoopId;
                    // The coroutine runs on the state machine's MonoBehaviour, because this state
                    // object cannot host coroutines.
                    this.Beh.StateMachine.StartCoroutine(this.ShootingLoop());
                    break;
            }

            // Mode and direction are stored only after the matching animation has been started, so
            // the guard at the top compares against what is really playing.
            _mode = new_mode;
            _direction = direction;
        }

        /// <summary>
        /// Start_Beginning()
        /// </summary>
        private void StartPhase_Beginning()
        {
            SetMode(ERunningMode.StartRunning, EDirections.None);
        }

        /// <summary>
        /// UpdatePhase_Beginning()
        /// </summary>
        private void UpdatePhase_Beginning()
        {
            // Rotate.
            if (1 < navPathCorners.Length)
            {
                // Only turns the body toward the next corner; the phase leaves Beginning only
                // through the StartRun callback.
                this.RotateAtTarget((navPathCorners[1] - Beh._transform.position).normalized);
            }
        }

        /// <summary>
        /// LookAtNextPoint()
        /// </summary>
        private void LookAtNextPoint()
        {
            if (1 < this.navPathCorners.Length)
            {
                // Points the model's look at the next path corner, and does nothing when there is
                // no corner [1].
                this.Beh.Model.LookAt(navPathCorners[1], 0.5f);
            }
        }

        /// <summary>
        /// UpdatePhase_Middle(float)
        /// </summary>
        /// <param name="remainingPath">float remainingPath</param>
        private void UpdatePhase_Middle(float remainingPath)
        {
            // Worked out every Middle tick from the current corners and player position, so
            // strafing can start or stop as the player moves relative to the path.
            var shootStrafeDirection = this.RecommendedShootStrafeDirection();

            switch (_mode)
            {
                case ERunningMode.StartRunning:
                    // The first Middle tick after the start-run callback switches to the steady
                    // Running animation and speed.
                    this.SetMode(ERunningMode.Running, EDirections.None);
                    this.LookAtNextPoint();
                    break;
                case ERunningMode.Running:
                    // A running advance switches to strafe-shooting only if shooting was rolled in
                    // Enter and the player is off to one side of the path.
                    if (_willShoot && shootStrafeDirection != EDirections.None)
                    {
                        this.SetMode(ERunningMode.ShootStrafe, shootStrafeDirection);
                    }
                    else if (_willReload && (remainingPath < (_initialPathLength * 0.66f)))
                    {
                        this.Beh.Model.DoReload(null);
                        _willReload = false;
                    }

                    this.LookAtNextPoint();
                    break;
                // Crouch lasts only one tick: the next Middle tick moves either back to strafing
                // or on to Running.
                case ERunningMode.Crouch:
                    if (_willShoot && (shootStrafeDirection != EDirections.None))
                    {
                        this.SetMode(ERunningMode.ShootStrafe, shootStrafeDirection);
                    }
                    else
                    {
                        this.SetMode(ERunningMode.Running, EDirections.None);
                    }

                    this.LookAtNextPoint();
                    break;
                case ERunningMode.ShootStrafe:
                    if (shootStrafeDirection == EDirections.None)
                    {
                        // When no strafe side is recommended any longer, dropping to Crouch ends
                        // the ShootingLoop (its loop condition checks _mode), and the following
                        // tick picks the next mode.
                        this.SetMode(ERunningMode.Crouch, EDirections.None);
                    }
                    else
                    {
                        // Looks perpendicular to the path, on the side given by _direction;
                        // ShootingLoop uses the same perpendicular vector to aim its shots.
                        var side = _direction == EDirections.Right ? 1 : -1;
                        var moveDirection = UnityEngine.Vector3.Normalize(navPathCorners[1] - Beh._transform.position); // to target
                        var sideDirection = side * UnityEngine.Vector3.Cross(moveDirection, UnityEngine.Vector3.up);

                        this.Beh.Model.LookAt(Beh._transform.position + sideDirection, 0.5f);
                    }

                    break;
            }

            // Checked on every Middle tick, whatever the mode: once the remaining path is shorter
            // than EndingPhaseLengthMeters, the agent is turned off and the transform is moved by
            // hand.
            if (remainingPath < this.Beh.Params.advanceToFPParameters.EndingPhaseLengthMeters)
            {
                this.Beh.NavAgent.enabled = false;
                _phase = EPhase.Ending;
                this.SetMode(ERunningMode.EndRunning, EDirections.None);
            }
        }

        /// <summary>
        /// RotateAtTarget(Vector3)
        /// </summary>
        /// <param name="targetDirLook">Vector3 targetDirLook</param>
        private void RotateAtTarget(Vector3 targetDirLook)
        {
            // Both vectors are flattened onto the horizontal plane, so the turn is only around the
            // vertical axis.
            targetDirLook = Util.ZeroY(targetDirLook);
            var from = Beh._transform.forward;
            from = Util.ZeroY(from);
            float angleRemain = UnityEngine.Mathf.Abs(Vector3.Angle(from, targetDirLook));
            // Turn rate is 360° per second of scaled time; at 60 fps that is about 6° per tick, so
            // a remaining 4° is finished with a direct LookAt instead.
            var rotAngle = 360.0f * TimeManager.DeltaTimeScaled;

            if (angleRemain < rotAngle)
            {
                Beh._transform.LookAt(Beh._transform.position + targetDirLook);
            }
            else
            {
                // The sign of the dot product with the character's right vector picks the turning
                // direction; a positive value turns toward the right around the up axis.
                var dotRight = Vector3.Dot(Beh._transform.right, targetDirLook);
                if (dotRight > 0)
                {
                    Beh._transform.Rotate(Vector3.up, rotAngle);
                }
                else
                {
                    Beh._transform.Rotate(Vector3.up, -rotAngle);
                }
            }
        }

        /// <summary>
        /// UpdatePhase_Ending()
        /// </summary>
        private void UpdatePhase_Ending()
        {
            // Interpolate between NavMeshAgent destination and actual firepoint position.
            var distanceRemain = Vector3.Distance(Beh._transform.position, Beh.CurrentFP.transform.position);

            // Already on the point, which also avoids dividing by a zero distance below.
            if (distanceRemain < float.Epsilon)
            {
                return;
            }

            Vector3 targetToFollow;
            // Within 0.5 m, non-allies turn to face the fire point's forward direction, while
            // allies keep facing the point itself.
            if (distanceRemain < 0.5f && !Beh.Ally)
            {
                targetToFollow = Beh.CurrentFP.transform.forward;
            }
            else
            {
                targetToFollow = (Beh.CurrentFP.transform.position - Beh._transform.position).normalized;
            }

            RotateAtTarget(targetToFollow);

            // The lerp fraction equals step ÷ distance, so the transform moves _speed·dt metres
            // toward the point; with speed 2, dt 0.02 and distance 0.4 the fraction is 0.1, a 0.04
            // m step, and it is clamped to 1 so the transform cannot overshoot.
            var technicalInterpolpationTime = Mathf.Clamp01(_speed * TimeManager.DeltaTimeScaled / distanceRemain);
            Beh._transform.position = Vector3.Lerp(Beh._transform.position, Beh.CurrentFP.transform.position, technicalInterpolpationTime);
        }

        /// <summary>
        /// ShootingLoop()
        /// </summary>
        /// <returns>System.Collections.IEnumerator</returns>
        private System.Collections.IEnumerator ShootingLoop()
        {
            // The id captured here is compared with the current one after each wait, so a newer
            // loop started by SetMode makes this one stop.
            var loopId = this._shootingLoopId;
            do
            {
                // Aim is worked out again for every shot from the latest path corner and position.
                var side = _direction == EDirections.Right ? 1 : -1;
                var dir = UnityEngine.Vector3.Normalize(navPathCorners[1] - Beh._transform.position);
                var norm = side * UnityEngine.Vector3.Cross(dir, UnityEngine.Vector3.up);
                // Adds the forward and sideways unit vectors, so on level ground the shot goes
                // diagonally at about 45° between the path and the strafe side.
                var shootDirection = norm + dir;
                var shootRay = new UnityEngine.Ray(this.Beh.Weapon.FireDummy.position, shootDirection);

                this.Beh.PerformSingleShot(shootRay);

                // Waits one fire interval, for example 0.1 s for a FireRate of 10. Because this is
                // a do-while, at least one shot is fired even if the mode changes before the first
                // check.
                yield return PauseWrapper(new UnityEngine.WaitForSeconds(1.0f / this.Beh.Weapon.WeaponData.FireRate));
            }
            while (_mode == ERunningMode.ShootStrafe && loopId == this._shootingLoopId);
        }

        /// <summary>
        /// RecommendedShootStrafeDirection() Calculate where it's optimal to shootstrafe and return the side.
        /// </summary>
        /// <returns>EDirections recommended direction.</returns>
        private EDirections RecommendedShootStrafeDirection()
        {
            var npc = this.navPathCorners;
            // Without a next corner there is no path direction to compare with, so no strafe is
            // suggested.
            if (((null == npc)) || (2 > npc.Length))
            {
                return EDirections.None;
            }

            var res = EDirections.None;

            // Angle between current path vector and vector pointing at player.
            var targetDir = UnityEngine.Vector3.Normalize(npc[1] - Beh._transform.position);
            // Direction from the character to the player, which the path direction is compared
            // against.
            var dirToPlayer = UnityEngine.Vector3.Normalize(PlayerRoot.Position - Beh._transform.position);
            var right = UnityEngine.Vector3.Cross(dirToPlayer, UnityEngine.Vector3.up);
            // Cosine of the angle between the path direction and the direction to the player.
            var cosAngle = UnityEngine.Vector3.Dot(targetDir, dirToPlayer);
            if (UnityEngine.Vector3.Dot(targetDir, right) > 0.0f)
            {
                // The interval 0 < cos < 0.6 means the angle is between about 53° and 90°: the
                // player is ahead but well off to one side. The side of the path relative to the
                // vector from Cross picks Left or Right.
                if (cosAngle > 0.0f && cosAngle < 0.6f)
                {
                    res = EDirections.Left;
                }
            }
            else if (cosAngle > 0.0f && cosAngle < 0.6f)
            {
                res = EDirections.Right;
            }

            return res;
        }

        /// <summary>
        /// DebugString()
        /// </summary>
        /// <returns>DebugString(), the current status as a string.</returns>
        public override string DebugString()
        {
            // Shows the advance type on one line and the phase and running mode on the next.
            return " " + _advanceType + "\n" + _phase.ToString() + " " + _mode.ToString();
        }

        /// <summary>
        /// navPathCorners
        /// </summary>
        Vector3[] navPathCorners;

        /// <summary>
        /// _animatioLenght
        /// </summary>
        float _animatioLenght;

        /// <summary>
        /// _speed
        /// </summary>
        float _speed = 0.0f;

        /// <summary>
        /// _mode
        /// </summary>
        ERunningMode _mode = ERunningMode.None;

        /// <summary>
        /// _direction
        /// </summary>
        EDirections _direction = EDirections.None;

        /// <summary>
        /// _phase
        /// </summary>
        EPhase _phase = EPhase.None;

        /// <summary>
        /// _shootingLoopId
        /// </summary>
        int _shootingLoopId;
    }
}
