/*
 * Drives a tank along its trajectory to a target point as a state, and can fire the main gun on
 * the way. Enter derives speed limits, finds trajectory iterators for the tank and the target, and
 * picks forward or reverse driving. Tick runs three phases: StartMove accelerates, Move follows
 * per-point speed factors while steering, and EndMove brakes to zero and finishes. MoveTarget
 * keeps the current iterator a short way ahead, and the tank rotates toward that point each tick.
 * Shooting has its own cooldown, hivemind ticket and warning marker, released through EndShot.
 */
using UnityEngine;
using Normandy;

namespace Normandy.AITank
{
	public class AIState_Move : AIState_Base
	{
		public AIState_MoveInfo _info= new AIState_MoveInfo();
		
		private enum PhaseMove
		{
			StartMove,
			Move,
			EndMove
		}
		
		private PhaseMove _phaseMove = PhaseMove.StartMove;

		private float _yawSpeed = 50.0f;
		private float _maxSpeed;
		private float _coef = 1.0f;
		private float _acceleration = 10.0f;
		private bool _moveForward = true;
		private float _speed;
		private IIteratorMover _currentIteratorMover;
		private IIteratorMover _targetIteratorMover;
		private Vector3 _targetMove;

		private bool _hasTargetFire;
		/// <summary>
		/// Cooldown in seconds between main-gun shots; _timeOutFromLastShoting starts at zero, so
		/// the first shot may begin at once.
		/// </summary>
		private float TimeOutFromLastShoting = 10;
		private Vector3 _targetFire;

		private float baseDist = 1.5f;
		private bool _readyToFire;
		private VantagePoint _playerVP;
		
		private float _timeOutFromLastShoting;
		private float _shotBlockTimer;
		private VantagePoint.WarningMarker _warningMarker;
		public override IViewer GetViewer ()
		{
			AIState_MoveViewer viewer = ScriptableObject.CreateInstance (typeof(AIState_MoveViewer)) as AIState_MoveViewer;
			viewer.Info = _info;
			return viewer;
		}
		
		void SetMaxSpeed (AITankBehaviour_Wrapper beh)
		{
			// Top speed is the lower of the state and vehicle limits, times the speed multiplier.
			// Acceleration is a quarter of that, so StartMove takes about 4 seconds. Example: 20
			// and 12 with multiplier 1.5 give 18 and 4.5.
			_maxSpeed = (_info.maxSpeed < beh.vehicleParameters.Speed ? _info.maxSpeed : beh.vehicleParameters.Speed) * beh.SpeedMultiplier;
			_acceleration = _maxSpeed / 4f;
		}


		public override void Enter ()
		{
			if (Beh == null) {
				return;
			}
			
			SetMaxSpeed(Beh);
			
			_speed = 0.0f;
			
			if (Beh.CurrentTrajectoryMovier == null || !Beh.GetTargetPositionByType (_info.targetTypeMove, out _targetMove)) {
				Beh.StateFinished ();
				return;
			}
			
			_currentIteratorMover = Beh.CurrentTrajectoryMovier.GetIteratorMover (Beh._transform.position);
			_targetIteratorMover = Beh.CurrentTrajectoryMovier.GetIteratorMover (_targetMove);
			
			if (_currentIteratorMover == null || _targetIteratorMover == null){
				Beh.StateFinished ();
				return;				
			}
			
			
			Vector3 _dir = _targetMove - Beh._transform.position;
			Util.ZeroY(_dir);
			
			// A target within about 0.32 units of the last stop (squared distance 0.1) ends the
			// state without moving.
			if ((_targetMove - Beh.LastPoint).sqrMagnitude < 0.1f) {
				Beh.StateFinished ();
				return;
			}

			switch (_info.rotationType) {
			case RotationType.ROTATION_BACK:
				_moveForward = false;
				break;
			case RotationType.ROTATION_FORWARD:
				_moveForward = true;
				break;
			case RotationType.ROTATION_FAST:
				// ROTATION_FAST keeps the current facing: a target ahead means driving forward, a
				// target behind means reversing.
				float dot = Vector3.Dot (Beh._transform.forward, _dir.normalized);
				if (dot > 0) {
					_moveForward = true;
				} else {
					_moveForward = false;
				}
				break;

			}

			if (!_info.lookAtTarget) {
				Beh.Model.DoTowerIdle (delegate() {
				});
			}
			
			Beh.Model.DoStartMove ();
			
			_phaseMove = PhaseMove.StartMove;
			
			Beh.StartTreadsSound ();
			
			_yawSpeed = Mathf.Min (Beh.vehicleParameters.TankSpeedYawMax, _yawSpeed);

			// The sign of the trajectory distance sets the direction of travel; Mathf.Sign gives 1
			// for zero, and the first push moves the iterator up to 2 units that way.
			float dist = _targetIteratorMover.GetPosition () - _currentIteratorMover.GetPosition ();
			_coef = Mathf.Sign (dist);
			MoveTarget (Beh, _coef * 2);

		}

		public override void Tick ()
		{
			if (Beh == null) {
				return;
			}

			// A dead tank, or an unoccupied slot of a move-blocking kind, forces the braking phase
			// instead of an instant stop.
			if ((!Beh.IsAlive) || (Beh.vehicleParameters.HumanSlots != null && Beh.vehicleParameters.HumanSlots.Count >= 0 && Beh.vehicleParameters.HumanSlots.Find (delegate(VehicleSlot slot) {
				return (slot.BlockingType == EmptySlotBlokingType.Blocking_Move 
				|| slot.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire 
				|| slot.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire_MachineGunFire) 
					&& !slot.Used;
			}) != null)) {
				_phaseMove = PhaseMove.EndMove;
			}
			
			switch (_phaseMove) {
			case PhaseMove.StartMove:
				UpdateStartMove (Beh);
				break;
			case PhaseMove.Move:
				UpdateMove (Beh);
				break;
			case PhaseMove.EndMove:
				UpdateEndMove (Beh);
				break;
			}
			
			//UPDATE SHOT
			UpdateShoting (Beh);
		}
		
		void UpdateShoting (AITankBehaviour_Wrapper beh)
		{
			if (!_info.canFire) {
				return;
			}


            if (!LevelRoot.CurrentBlocking.Hivemind.ConvoyCanAttack)
            {
                return;
            }

			// Outside the shooting zone the tower idles, any pending shot is dropped, and its
			// ticket and marker are released on every such tick.
			if (!beh.IsInShotingZone) {
				beh.Model.DoTowerIdle (delegate() {
				});
				_hasTargetFire = false;
				_readyToFire = false;
				EndShot ();
				return;
			}
			
			if (_timeOutFromLastShoting <= 0) {
				
				//goto shoting
				if (!_hasTargetFire) {
					if (beh.GetTargetFireByType (_info.targetTypeFire, out _targetFire)) {
						AIHivemind.TankShotGunInfo shotInfo = LevelRoot.CurrentBlocking.Hivemind.RetrieveTankShotGunDestination (beh, true);
						if (shotInfo != null) {
							_hasTargetFire = true;
							_readyToFire = false;
							// The tower turns over the warning time and then flags readiness.
							// Against the player, the shot is also held for the moving-tank
							// warning time, which matches the marker's lifetime.
							beh.Model.DoTowerLookAtTarget (_targetFire,PlayerHelper.Config.WarningTankTime,() => {
								_readyToFire = true;
							});
							
							if (PlayerRoot.CurrentVP != null && _info.targetTypeFire == TargetTypeFire.PLAYER) {
								_playerVP = PlayerRoot.CurrentVP;
								_shotBlockTimer = PlayerHelper.Config.WarningMovingTankTime;
								_warningMarker = new VantagePoint.WarningMarker(
									WarningMarkerType.TANK, 
									PlayerHelper.Config.WarningMovingTankTime, 
									PlayerHelper.Config.WarningMovingTankGlowTime);
								_playerVP.AddWarningMarker(_warningMarker);
							}
						}
					}
				}
			}
			
			if (_timeOutFromLastShoting >= 0) {
				_timeOutFromLastShoting -= Time.deltaTime;
			}
			
			if (_shotBlockTimer > 0f) {
				_shotBlockTimer -= Time.deltaTime;
			}
			
			// The shot needs both the turned tower and a spent block timer; for non-player targets
			// the timer is whatever remains from earlier.
			if (_readyToFire && _shotBlockTimer <= 0f) {
				_readyToFire = false;
				_hasTargetFire = false;
				beh.BarrelShoot (_targetFire,_playerVP);
				_timeOutFromLastShoting = TimeOutFromLastShoting;
				EndShot ();
			}
			
		}
		
		/// <summary>
		/// Takes the tank from the context rather than Beh, removes the player marker if one was
		/// set, and returns the gun ticket.
		/// </summary>
		void EndShot ()
		{
			if (_playerVP != null) {
				_playerVP.RemoveWarningMarker (_warningMarker);
			}
			
			AITankBehaviour_Wrapper beh = _context.GetAITankBehaviour() as AITankBehaviour_Wrapper;
			
			if (beh == null) {
				return;
			}
			if(LevelRoot.CurrentBlocking.Hivemind){
				LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotGunTicket (beh);
			}
		}
		
		public override void Exit ()
		{
			EndShot ();
			
		}

		public override string GetDebugName ()
		{
			return "Move";
		}
		
		
		/// <summary>
		/// Advances the iterator only when the tank is horizontally within 1.5 units of it at a
		/// scaled frame time of 0.03; the radius grows with frame time. Near the target it moves by
		/// the remaining distance, so 0.8 remaining moves 0.8, while 10 remaining moves by the
		/// step.
		/// </summary>
		void MoveTarget (AITankBehaviour_Wrapper beh, float speed)
		{
			if(Util.ZeroY(_currentIteratorMover.GetPoint() - beh._transform.position).magnitude > baseDist * TimeManager.DeltaTimeScaled / 0.03f){
				return;
			}
			
			float dist = _targetIteratorMover.GetPosition () - _currentIteratorMover.GetPosition ();
			dist = Mathf.Abs (dist) < baseDist ? dist : speed;
			
			beh.CurrentTrajectoryMovier.MoveTo (_currentIteratorMover, dist);
		}
		
		
		#region Update Move
		
		void UpdateStartMove (AITankBehaviour_Wrapper beh)
		{
			// The iterator step is 1.2 times this tick's travel, signed by _coef, so the point
			// stays ahead of the tank.
			MoveTarget (beh, _coef * 1.2f * _speed * Time.deltaTime);
			
			if (_speed > 0) {
				float tmp1 = 0, tmp2 = 0;
				beh.RotateTankToTarget (_currentIteratorMover.GetPoint (), _yawSpeed, false, false, _moveForward,_info.lookAtTarget, ref tmp1, ref tmp2);
			}

			_speed += Time.deltaTime * _acceleration;
			
			bool moveToSecondPhase = false;
			if (_speed > _maxSpeed) {
				_speed = _maxSpeed;
				moveToSecondPhase = true;
			}
			
			float speedDist = (_moveForward ? 1 : -1) * _speed;
			
			beh._transform.position += speedDist * beh._transform.forward * Time.deltaTime;
			
			if (beh.Model.UseAlign && !beh.Model.Aligning && _currentIteratorMover.GetPosition () > 0.0f) {
				beh.Model.EnableAligning ();
			}
			
			beh.Model.SetTrackSpeed (speedDist, speedDist);
			
			if (moveToSecondPhase) {
				_phaseMove = PhaseMove.Move;
			}
			
			// Reaching the target iterator switches to braking at twice top speed per second, so a
			// full-speed stop takes about half a second.
			if (_currentIteratorMover.GetPosition () == _targetIteratorMover.GetPosition ()) {
				_phaseMove = PhaseMove.EndMove;
				_acceleration = 2 * _maxSpeed;
				beh.Model.DoEndMove ();
			}
		}
		
		void UpdateMove (AITankBehaviour_Wrapper beh)
		{
			
			MoveTarget (beh, _coef * 1.2f * _speed * Time.deltaTime);
			
			// Each point's speed factor scales top speed. Speed moves toward that limit by the
			// acceleration value per tick rather than per second, and is clamped at the limit.
			if (_currentIteratorMover.GetPointInfo () != null) {
				float localMaxSpeed = _maxSpeed * _currentIteratorMover.GetPointInfo ().SpeedKoef;
				
				if (_speed < localMaxSpeed) {
					_speed += _acceleration;
					if (_speed > localMaxSpeed) {
						_speed = localMaxSpeed;
					}
				} else if (_speed > localMaxSpeed) {
					_speed -= _acceleration;
					if (_speed < localMaxSpeed) {
						_speed = localMaxSpeed;
					}
				}
				
				// DoEscaped is called on every tick that the current point is of Escape type.
				if (_currentIteratorMover.GetPointInfo ().PointType == TrajectoryPoint.TrajectoryPointType.Escape) {
					Beh.DoEscaped ();
				}
				
			}
			
			float dot1 = 0, dot2 = 0;
			bool aligned = beh.RotateTankToTarget (_currentIteratorMover.GetPoint (), _yawSpeed,false, false, _moveForward, _info.lookAtTarget, ref dot1,ref dot2);
			
			// While the rotation call returns true, travel drops to 80%, and each track gets 0.8
			// or 1.2 times it depending on the signs of dot1 and dot2.
			float speedDist = (aligned ? 0.8f : 1) * (_moveForward ? 1 : -1) * _speed;
			
			beh._transform.position += speedDist * beh._transform.forward * Time.deltaTime;
			
			if (beh.Model.UseAlign && !beh.Model.Aligning && _currentIteratorMover.GetPosition () > 0.0f) {
				beh.Model.EnableAligning ();		
			}
			
			beh.Model.SetTrackSpeed ((aligned ? dot1 < 0 ? 0.8f : 1.2f : 1) * speedDist,
			(aligned ? dot2 > 0 ? 0.8f : 1.2f : 1) * speedDist);
			
			if (_currentIteratorMover.GetPosition () == _targetIteratorMover.GetPosition ()) {
				_phaseMove = PhaseMove.EndMove;
				_acceleration = 2 * _maxSpeed;
				beh.Model.DoEndMove ();
			}
			
			SetSteeringWheelAngle (beh);
		}
		
		/// <summary>
		/// The heading error to the lead point is clamped to 30 degrees and made negative when the
		/// point lies left; 45 degrees left gives -30, sent to the model and every driver slot.
		/// </summary>
		void SetSteeringWheelAngle (AITankBehaviour_Wrapper beh)
		{
			
			Vector3 currTarget = Util.ZeroY (_currentIteratorMover.GetPoint () - beh._transform.position).normalized;
			
			float angleToTarget = Vector3.Angle (beh._transform.forward, currTarget);
			
			angleToTarget = Mathf.Clamp (angleToTarget, 0f, 30f);
			
			angleToTarget = Vector3.Dot (beh._transform.right, currTarget) > 0 ? angleToTarget : -angleToTarget;
			
			Beh.Model.SetSteeringWheelAngle (angleToTarget);
			
			foreach (var slot in Beh.vehicleParameters.HumanSlots) {
				if (slot.SlotType == EVehicleSlotType.Moto_Drive_Type) {
					slot.Angle = angleToTarget;
				}
			}
		}
		
		void UpdateEndMove (AITankBehaviour_Wrapper beh)
		{
			
			_speed -= Time.deltaTime * _acceleration;
			
			if (_speed < 0){
				_speed = 0;
				beh.Model.SetTrackSpeed(0.0f, 0.0f);
				beh.StateFinished ();
				return;
			}
			
			float speedDist = (_moveForward ? 1 : -1) * _speed;
			
			beh._transform.position += speedDist * beh._transform.forward * Time.deltaTime;
			
			// Without terrain aligning, the height is snapped to the iterator point so the tank
			// stays on the path while braking.
			if (!beh.Model.UseAlign) {
				
				var curPos = _currentIteratorMover.GetPoint ();
				beh._transform.position = new Vector3 (beh._transform.position.x, curPos.y, beh._transform.position.z);
				
			}
			
			beh.Model.SetTrackSpeed (speedDist, speedDist);
			// The stop point is recorded so that a later Move or Rotation toward the same place
			// finishes at once.
			beh.LastPoint = _currentIteratorMover.GetPoint();
		}
		#endregion Update Move
	}
	
}
