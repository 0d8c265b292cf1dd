/*
 * Turns a tank in place toward a target as a state, together with its settings and viewer types.
 * Enter refuses tanks with an unoccupied move-blocking slot and targets at the last stop, chooses
 * whether the front or the rear faces the target, and loads yaw limits from the vehicle. Tick
 * ramps yaw speed up until the remaining angle falls below 2 degrees and then down, drives the
 * tracks in opposite directions in proportion, and finishes when the rotation call returns false,
 * yaw speed reaches zero, or 100 seconds pass.
 */
using UnityEngine;
using System;

namespace Normandy.AITank
{
	[Serializable]
	public class AIState_RotationInfo {
		public TargetTypeMove targetType;
		public RotationType rotationType = RotationType.ROTATION_FAST;
		public bool FarceRotation;
	}

	public class AIState_RotationViewer : IViewer
	{
		public AIState_RotationInfo Info;
	}

	[Serializable]
	public class AIState_Rotation : AIState_Base
	{		
		public AIState_RotationInfo _info = new AIState_RotationInfo ();
		
		private Vector3 _targetPos;
		
		private float _yawSpeed;
		
		private float _timeOut = 100.0f;
		
		private float _yawSpeedMax = 50.0f;
		private float _yawAcceleration = 100.0f;
		private bool _moveForward = true;
		
		private float _angleStop = 2;
		
		private float _lastAngle;
		private bool _lookAtTarget;
		
		public override IViewer GetViewer ()
		{
			AIState_RotationViewer viewer = ScriptableObject.CreateInstance (typeof(AIState_RotationViewer)) as AIState_RotationViewer;
			viewer.Info = _info;
			return viewer;
		}
		
		public override void Enter ()
		{
			if (Beh == null || !Beh.IsAlive) {
				return;
			}
			
			var blockSlot = Beh.vehicleParameters.HumanSlots.Find (delegate(VehicleSlot s) {
				return (s.BlockingType == EmptySlotBlokingType.Blocking_Move  
					|| s.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire  
					|| s.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire_MachineGunFire) && !s.Used;
			});
			if (blockSlot != null) {
				Beh.StateFinished ();
				return;
			}
			
			if (!Beh.GetTargetPositionByType (_info.targetType, out _targetPos)) {
				Beh.StateFinished ();
				return;
			}
			
			Vector3 _dir = _targetPos - Beh._transform.position;
			_dir.y = 0;
			
			if ((_targetPos - Beh.LastPoint).sqrMagnitude < 0.1f) {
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
				float dot = Vector3.Dot (Beh._transform.forward, _dir.normalized);
				_moveForward = dot > 0 ? true : false;
				break;
			}
			
			
			// This is the initial error angle between the chosen facing and the target; when it is
			// already under 2 degrees, the first Tick brakes to zero yaw speed and finishes.
			_lastAngle = Mathf.Abs (Vector3.Angle (_moveForward ? Beh._transform.forward : -1 * Beh._transform.forward, _dir.normalized));
			
			if (Beh.Model != null) {
				_yawAcceleration = Beh.vehicleParameters.TankAccelerationYaw * Beh.SpeedMultiplier;
				_yawSpeedMax = Beh.vehicleParameters.TankSpeedYawMax * Beh.SpeedMultiplier;
			}
			
			Beh.StartTreadsSound ();
		}
		
		public override void Tick ()
		{
			if (Beh == null || !Beh.IsAlive) {
				return;
			}
			
			_timeOut -= Time.deltaTime;
			
			if (_timeOut < 0.0f) {
				Beh.StateFinished();
				return;
			}
			
			float acceleration = _yawAcceleration;
			
			// _lastAngle is passed by ref to RotateTankToTarget, which can update it, and braking
			// begins once it falls below _angleStop.
			if (_lastAngle < _angleStop) {
				acceleration = -1 * _yawAcceleration;
			}
			
			_yawSpeed = Mathf.Clamp (_yawSpeed + Time.deltaTime * acceleration, 0f, _yawSpeedMax);
			
			float dot = 0;
			bool needStop = !Beh.RotateTankToTarget (_targetPos, _yawSpeed, _info.FarceRotation, true, _moveForward,_lookAtTarget, ref dot, ref _lastAngle);
			
            // Track speed scales with yaw speed: for example, yaw 25 of a maximum 50 on a vehicle
            // speed of 10 gives 5, with signs chosen by the sign of dot.
            float speedLocal = _yawSpeed / _yawSpeedMax * Beh.vehicleParameters.Speed;
            Beh.Model.SetTrackSpeed((dot > 0 ? 1 : -1) * speedLocal, (dot < 0 ? 1 : -1) * speedLocal);
            
            bool nearlyStop = Mathf.Approximately(_yawSpeed, 0.0f);
            if (needStop || nearlyStop)
            {
            	Beh.Model.SetTrackSpeed(0f, 0f);
				Beh.StateFinished ();
			}
		}
		
		/// <summary>
		/// Stops the tracks and their sound however the state ends.
		/// </summary>
		public override void Exit ()
		{
       		Beh.Model.SetTrackSpeed(0.0f, 0.0f);
			Beh.StopTreadsSound ();
		}

		public override string GetDebugName ()
		{
			return "Rotation";
		}
	}
}
