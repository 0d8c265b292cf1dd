/*
 * Moves the player between two vantage points as a state. Enter picks the target point, computes
 * start and finish positions and a travel speed, binds the move camera, and starts the run
 * animation, optionally preceded by a turning transition. Tick advances the body along the
 * straight line while blending the view rotation. Near the finish it either starts an end
 * transition, whose callback sets _finished, or slides exactly onto the finish. Once finished it
 * returns to IDLE, and Exit pops the scope pushed in Enter and occupies the target point.
 */
using System;
using UnityEngine;
namespace Normandy.Player
{
	public class ChangeVPParam
	{
		public bool left = false;
		public EChangeVPExitType type = EChangeVPExitType.IDLE;
		//if needed
		public VantagePoint strictVP;
		/// <summary>
		/// Side-based move: strictVP stays null, so Enter uses the neighbour on that side.
		/// </summary>
		public ChangeVPParam(EChangeVPExitType typeParam, bool leftParam)
		{
			type = typeParam;
			left = leftParam;
		}
		/// <summary>
		/// Explicit target: left stays false, which Enter then counts as a right move in its
		/// analytics.
		/// </summary>
		public ChangeVPParam(EChangeVPExitType typeParam, VantagePoint strictVPParam)
		{
			type = typeParam;
			strictVP = strictVPParam;
		}
	}
	class State_CHANGE_VP : PlayerState_ShootingCommon
	{
		private VantagePoint _targetVP;
		private Vector3 _startPos;
		private Vector3 _finishPos;

		/// <summary>
		/// Start-to-finish vector. Its direction decides the turning transition, and its length
		/// sets the speed scaling.
		/// </summary>
		private Vector3 _dirBase;

		private bool _isLeft;
		private bool _finished;
		/// <summary>
		/// Cleared while a turning transition plays before the run. Meanwhile Tick drives position
		/// from root motion instead of speed.
		/// </summary>
		private bool _finishedPreMove = true;
		/// <summary>
		/// Defaults feeding the speed formula in Enter; tank weapons replace _baseSpeed there.
		/// </summary>
		private float _baseSpeed = 3.75f;
		private float _baseLength = 2f;
		private float _speed = 2f;
		private float _length = 1f;
		MoveType _moveType = MoveType.RUN_CROUCH_LEFT;

		private ETypeDirectionEnter _enterType;
		private bool _startFinishing;
		private Quaternion _rotationTarget;
		/// <summary>
		/// Makes the target's camera binding apply only once per move.
		/// </summary>
		private bool _finalBindingCamera;
		public override void Enter()
		{
			_finished = false;
			GameMessenger.Send(GameMessenger.Messages.PlayerStartMoveBetweenVantagePoints);
			// Paired with PopScope in Exit.
			PushScope();
			Beh.BindCamera((PlayerWeaponRoot.Type == WeaponType.TANK) ? Beh.Params.TankChangeVPCameraBinding : Beh.Params.ChangeVPCameraBinding);
			Beh.FriendlyFire = false;

			var param = Param as ChangeVPParam;
			if (param != null)
			{
				_isLeft = param.left;
			}

			//analytics
			if (_isLeft)
			{
				GameStatistic.AddValue("tut_move_left_counter", 1);
			}
			else
			{
				GameStatistic.AddValue("tut_move_right_counter", 1);
			}

			// An explicit strictVP wins over the side. Unity's object truthiness also treats a
			// destroyed point as absent here.
			if (param != null && param.strictVP)
				_targetVP = param.strictVP;
			else if (_isLeft)
				_targetVP = Beh.CurrentVP.LeftVantagePoint;
			else
				_targetVP = Beh.CurrentVP.RightVantagePoint;
			MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_CHANGE_VANTAGE_POINT, Beh.transform.position);

			// The finish position depends on whether the player arrives in cover.
			_finishPos = Beh._theModel.GetTargtePosition(_targetVP, Pose == EPose.COVER);
			_startPos = Beh._theModel.transform.position;
			_dirBase = _finishPos - _startPos;
			_length = _dirBase.magnitude;

			// Whole number of _baseLength cycles that fit the path, at least 1.
			float num = Mathf.FloorToInt(_length / _baseLength);
			if (num < 1f)
			{
				num = 1f;
			}
			if (PlayerWeaponRoot.Type == WeaponType.TANK)
			{
				_baseSpeed = PlayerHelper.Config.TankChangeVPSpeed;
			}
			// Travel time is length / speed = num × _baseLength / _baseSpeed, a whole number of
			// cycles. Example: length 5 gives num 2 and speed 3.75 × 5 / 4 = 4.6875. Length 1
			// gives num 1 and speed 1.875, slower than the base.
			_speed = _baseSpeed * _length / (num * _baseLength);

			// Enter type is read later in Tick to pick the arrival transition for standing covers.
			_enterType = Beh.CheckEnterType(_targetVP);
			_startFinishing = false;
			_finalBindingCamera = false;
			StartAnimationChangeVP();
		}
		private void StartAnimationChangeVP()
		{
			_finishedPreMove = true;
			var direction = Vector3.Dot(Beh.CurrentVP.transform.right, _dirBase.normalized); // determine refence to left or right with really selected target
			if (_isLeft)
			{
				_moveType = MoveType.RUN_CROUCH_LEFT;
				// The body faces halfway between both points' forwards: (0,0,1) and (1,0,0) sum to
				// a 45° heading.
				_rotationTarget = Quaternion.LookRotation(Beh.CurrentVP.transform.forward + _targetVP.transform.forward);
			}
			else
			{
				_moveType = MoveType.RUN_CROUCH_RIGHT;
				_rotationTarget = Quaternion.LookRotation(Beh.CurrentVP.transform.forward + _targetVP.transform.forward);
			}

			BeginTransitionType transitionType = BeginTransitionType.NONE;
			// A turning transition plays only when the chosen side agrees with the actual side
			// given by the dot product. In cover, the allowed cases also depend on the current
			// cover type; CoverStandingLeft turns only for left moves.
			if (Pose == EPose.COVER)
			{
				switch (Beh.CurrentVP.CoverType)
				{
					case VantagePoint.CoverTypeEnum.CoverSitting:
						if (_moveType == MoveType.RUN_CROUCH_RIGHT && direction > 0)
						{
							transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_RIGHT;
						}
						if (_moveType == MoveType.RUN_CROUCH_LEFT)
						{
							if (direction < 0)
							{
								transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_LEFT;
							}
						}
						else if (_moveType == MoveType.RUN_CROUCH_FORWARD)
						{
							transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH;
						}
						break;
					case VantagePoint.CoverTypeEnum.CoverStandingLeft:
						if (_moveType == MoveType.RUN_CROUCH_LEFT && direction < 0)
						{
							transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_LEFT;
						}
						break;
					case VantagePoint.CoverTypeEnum.CoverStandingRight:
						if (_moveType == MoveType.RUN_CROUCH_FORWARD)
						{
							transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH;
						}
						else if (_moveType == MoveType.RUN_CROUCH_RIGHT)
						{
							if (direction > 0)
							{
								transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_RIGHT;
							}
						}
						break;
				}
			}
			else
			{
				if (_moveType == MoveType.RUN_CROUCH_RIGHT && direction > 0)
				{
					transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_RIGHT;
				}
				if (_moveType == MoveType.RUN_CROUCH_LEFT)
				{
					if (direction < 0)
					{
						transitionType = BeginTransitionType.ROTATION_TO_RUN_CROUCH_LEFT;
					}
				}
			}

			// Run animation to start, either right away or from the transition's end callback.
			AnimationFunc moveDelegate = null;
			switch (_moveType)
			{
				case MoveType.RUN_CROUCH_FORWARD:
					moveDelegate = Beh._theModel.StartRunCrouchForward;
					break;
				case MoveType.RUN_CROUCH_LEFT:
					moveDelegate = Beh._theModel.StartRunCrouchLeft;
					break;
				case MoveType.RUN_CROUCH_RIGHT:
					moveDelegate = Beh._theModel.StartRunCrouchRight;
					break;
			}

			switch (transitionType)
			{
				case BeginTransitionType.ROTATION_TO_RUN_CROUCH:
					// _finishedPreMove stays false until the transition callback, which then
					// starts the run.
					_finishedPreMove = false;
					Beh._theModel.DoTransitionRunCrouch(PlayerWeaponRoot.GripType,
						Pose == EPose.COVER ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone,
						() => {
							_finishedPreMove = true;
							moveDelegate(PlayerWeaponRoot.GripType, null);
					});
					break;
				case BeginTransitionType.ROTATION_TO_RUN_CROUCH_LEFT:
					_finishedPreMove = false;
					Beh._theModel.DoTransitionRunCrouchLeft(PlayerWeaponRoot.GripType,
						Pose == EPose.COVER ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone,
						() => {
							_finishedPreMove = true;
							moveDelegate(PlayerWeaponRoot.GripType, null);
					});
					break;
				case BeginTransitionType.ROTATION_TO_RUN_CROUCH_RIGHT:
					_finishedPreMove = false;
					Beh._theModel.DoTransitionRunCrouchRight(PlayerWeaponRoot.GripType,
						Pose == EPose.COVER ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone,
						() => {
							_finishedPreMove = true;
							moveDelegate(PlayerWeaponRoot.GripType, null);
					});
					break;
				// No transition: the run starts immediately and _finishedPreMove stays true.
				default:
					moveDelegate(PlayerWeaponRoot.GripType, null);
					break;
			}
		}

		private delegate void AnimationFunc(GripWeaponType weaponType, PlayerModel.AnimationEndedDelegate onEnd);
		private enum MoveType
		{ RUN_CROUCH_LEFT, RUN_CROUCH_RIGHT, RUN_CROUCH_FORWARD }
		private enum BeginTransitionType
		{ NONE, ROTATION_TO_RUN_CROUCH_LEFT, ROTATION_TO_RUN_CROUCH_RIGHT, ROTATION_TO_RUN_CROUCH };

		public override void Tick()
		{
			ProcessAimingWithTouch();


			// Captured before this tick's move, so the arrival tests and the step direction both
			// use the position at tick start.
			var pos = _finishPos - Beh.transform.position;
			var dis = pos.sqrMagnitude;
			
			// Arrival window: the squared distance is below the model's slide threshold. It is
			// tested only after the pre-move and before any end transition.
			if (_finishedPreMove && !_startFinishing && dis < Beh._theModel.GetSqrtSlideMotionDistance())
			{
				// In cover, the arrival animation depends on the target's cover type, and for
				// standing covers on the enter type or a forward run. When no case matches,
				// _startFinishing stays false and the body keeps sliding to the exact finish.
				if (Pose == EPose.COVER)
				{
					switch (_targetVP.CoverType)
					{
						case VantagePoint.CoverTypeEnum.CoverStandingLeft:
							if (_enterType == ETypeDirectionEnter.ENTER_ROTATION_180)
							{
								Beh._theModel.DoTransitionFromRunCrouchLeft(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}
							break;
						case VantagePoint.CoverTypeEnum.CoverStandingRight:
							if (_moveType == MoveType.RUN_CROUCH_FORWARD)
							{
								Beh._theModel.DoTransitionFromRunCrouch(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}
							else if (_enterType == ETypeDirectionEnter.ENTER_ROTATION_180)
							{
								Beh._theModel.DoTransitionFromRunCrouchRight(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}
							break;
						case VantagePoint.CoverTypeEnum.CoverSitting:
							if (_moveType == MoveType.RUN_CROUCH_FORWARD)
							{
								Beh._theModel.DoTransitionFromRunCrouch(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}
							else if (_moveType == MoveType.RUN_CROUCH_LEFT)
							{
								Beh._theModel.DoTransitionFromRunCrouchLeft(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}
							else if (_moveType == MoveType.RUN_CROUCH_RIGHT)
							{
								Beh._theModel.DoTransitionFromRunCrouchRight(PlayerWeaponRoot.GripType, _targetVP.CoverType, () =>
								{
									_finished = true;
								});
								_startFinishing = true;
							}

							break;
					}
				}
				else
				{
					// Outside cover, the end transition follows the run side.
					if (_moveType == MoveType.RUN_CROUCH_LEFT)
					{
						Beh._theModel.DoTransitionFromRunCrouchLeft(PlayerWeaponRoot.GripType, VantagePoint.CoverTypeEnum.CoverNone, () =>
						{
							_finished = true;
						});
						_startFinishing = true;
					}
					else if (_moveType == MoveType.RUN_CROUCH_RIGHT)
					{
						Beh._theModel.DoTransitionFromRunCrouchRight(PlayerWeaponRoot.GripType, VantagePoint.CoverTypeEnum.CoverNone, () =>
						{
							_finished = true;
						});
						_startFinishing = true;
					}
				}
				_rotationTarget = _targetVP.transform.rotation;
				if (_targetVP != null)
				{
					var len = Beh._theModel.TransitionEndAnimationLength(PlayerWeaponRoot.GripType,
						_targetVP.CoverType);
					Beh.UpdateModelLookDirection(_targetVP.transform.forward, 100f * len);
				}
			}

			// This check is separate from the transition test above. It applies the target's
			// camera binding and looking rotation once when in range, even if no end transition
			// started.
			if (dis < Beh._theModel.GetSqrtSlideMotionDistance() && !_finalBindingCamera)
			{
				_finalBindingCamera = true;
				CameraBinding binding = Beh.Params.CameraBindForCurrentPoseAndCoverType(Pose, _targetVP.CoverType);
				Beh.BindCamera(binding, false, _targetVP);
				Beh.SetLookingRotationFromVP(_targetVP);
			}


			// Per-frame step: speed 4.6875 at deltaTime 0.02 moves 0.09375 units.
			float realSpeed = _speed * Time.deltaTime;
			float progressVP = Beh._theModel.VantagePointAnimationProgress(PlayerWeaponRoot.GripType);
			if (!_startFinishing)
			{
				if (!_finishedPreMove)
				{
					// During the turning transition, position follows the root motion offset along
					// the start-to-finish line, and rotation blends by the transition's progress.
					Beh.transform.position = _startPos + (_finishPos - _startPos).normalized * Beh.OffsetRootMotion.magnitude;
					Beh.transform.rotation = Quaternion.Lerp(Beh.CurrentVP.transform.rotation, _rotationTarget, Beh._theModel.TransitionBeginAnimationProgress(PlayerWeaponRoot.GripType, _targetVP.CoverType));
				}
				else
				{
					// Snapping when within one step prevents overshoot and lets the exact equality
					// test below succeed.
					if ((Beh.transform.position - _finishPos).sqrMagnitude < realSpeed * realSpeed)
					{
						Beh.transform.position = _finishPos;
					}
					else
					{
                        Beh.transform.position += pos.normalized * realSpeed;
					}
                    Beh.transform.rotation = _rotationTarget;	
				}
				// View rotation blends between the two points by the animation's own progress, not
				// by distance covered.
				var viewRotation = Quaternion.Lerp(Beh.CurrentVP.transform.rotation, _targetVP.transform.rotation, progressVP);
				Beh.UpdateModelLookDirection(Beh.transform.forward, Beh.Params.AimingParameters);
				Beh.SetLookingTransformRotation(viewRotation);

			}
			else
			{
				// While the end transition plays, position is measured back from the finish toward
				// the start by the root motion offset.
				Beh.transform.position = _finishPos + (_startPos - _finishPos).normalized * Beh.OffsetRootMotion.magnitude;
			}

			//slide finish-move
			if (_finishedPreMove && !_startFinishing && Beh.transform.position == _finishPos)
			{
				_finished = true;
			}

			if (_finished)
			{
				var exitPose = Pose;
				// Arriving in cover at a point without cover leaves in NORMAL pose.
				if (Pose == EPose.COVER && _targetVP.CoverType == VantagePoint.CoverTypeEnum.CoverNone)
				{
					exitPose = EPose.NORMAL;
				}
				ChangeStateToIdle(exitPose);
			}
		}

		public override void Exit()
		{
			PopScope();
			// The cover flag comes from the pose at exit.
			Beh.OccupyVantagePoint(_targetVP, Pose == EPose.COVER);
		}

		/// <summary>
		/// Hits have no effect during the move.
		/// </summary>
		public override void OnHit(HitDescriptor descr)
		{
		}

		public override bool ReadyToChanngeCover
		{
			// Cover changes aren't accepted mid-move.
			get { return false; }
		}
	}
}
