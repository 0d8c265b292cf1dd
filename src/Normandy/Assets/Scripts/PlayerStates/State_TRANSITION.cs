/*
 * Player state that moves the player from the current vantage point to the level's general vantage
 * point after a blocking is complete. Enter starts the Transition coroutine, which runs the whole
 * sequence. The player first returns to the NORMAL pose and plays an exit animation. Then either a
 * black fade plays or the camera flies along a trajectory. After that the player runs, drives or
 * settles into the new cover, and the state sends a finish message. Tick and the coroutines talk
 * only through the _wait and _needApplyOffsetRootMotion flags and through _startPos and
 * _dirMotion, which those flags govern.
 */
using UnityEngine;
using System.Collections;

namespace Normandy.Player {
	class State_TRANSITION : PlayerState_Common
	{
		/// <summary>
		/// Final arrival animation chosen by GetFinalTransitionAnimationType; Drive values are used
		/// only when the current weapon is a tank.
		/// </summary>
		public enum FinalTransitionAnimationType {
			Default	= 0,
			RunLeft = 1,
			RunRight = 2,
			DriveLeft = 3,
			DriveRight = 4,
		};

		FinalTransitionAnimationType _finalTransitionAnimationType;

		/// <summary>
		/// Unit direction along which Tick pushes the player by the root-motion offset magnitude
		/// while _needApplyOffsetRootMotion is set.
		/// </summary>
		private Vector3 _dirMotion = Vector3.forward;
		/// <summary>
		/// Lateral distance from the general vantage point, used both for the ground raycast and as
		/// the start of the final run.
		/// </summary>
		private float finalOffset = 5f;

		private float _rotationLength;
		private float _pauseBeforeLength;

		/// <summary>
		/// Flags that coroutines poll each fixed update; they are cleared by the camera-dummy and
		/// animation callbacks.
		/// </summary>
		private bool _waitCameraTransition;
		private bool _waitArriveToCover;
		private bool _waitChangePos;
		private EPose _startPose;
		private Vector3 _behDirection;

		private bool _needApplyOffsetRootMotion;
		/// <summary>
		/// Anchor for the root-motion push in Tick; Enter sets it to the entry position, and the
		/// final-run callbacks reset it at the new vantage point.
		/// </summary>
		private Vector3 _startPos;

		/// <summary>
		/// Sets the camera flight time to the trajectory length divided by 8, so a 40-unit
		/// trajectory takes 5 seconds. Transition yields before doing any work, so the two field
		/// resets below still run before any of it.
		/// </summary>
		public override void Enter()
		{
			_startPose = Pose;
			if((Param as TransitionProfile).camTrajectory != null)
			{
				(Param as TransitionProfile).camFlightTime = (Param as TransitionProfile).camTrajectory.GetTrajectoryMovier().Length / 8f;
			}
			Beh.StartCoroutine(Transition(Param as TransitionProfile));
			_needApplyOffsetRootMotion = false;
			_startPos = Beh.transform.position;
		}

		/// <summary>
		/// Binds the NORMAL-pose camera for the current cover type, to match the pose the player is
		/// about to return to.
		/// </summary>
		void InitCamera()
		{
			CameraBinding bind = Beh.Params.CameraBindForCurrentPoseAndCoverType(EPose.NORMAL, Beh.CurrentVP.CoverType);
			Beh.BindCamera(bind, true);
		}

		CameraPreviewDummy _cameraPreviewDummy;

		/// <summary>
		/// While the arrival animation runs in a standing cover, the player is pinned to the
		/// vantage point plus the root-motion offset rotated into its frame. The Vector4 cast gives
		/// w=0, so the matrix does not add the translation. The second block runs after the first,
		/// so it takes priority when both flags are set.
		/// </summary>
		public override void Tick()
		{
			if(_waitArriveToCover)
			{
				if(Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingLeft ||
				   Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingRight)
				{
					Vector3 offset =  (Vector3)((Beh.CurrentVP.transform.localToWorldMatrix) * (Vector4)Beh.OffsetRootMotion);
					Beh.transform.position = Beh.CurrentVP.transform.position + offset;
				}
			}

			if(_needApplyOffsetRootMotion)
			{
				Beh.transform.position = _startPos + _dirMotion * Beh.OffsetRootMotion.magnitude;
			}
		}

		/// <summary>
		/// Reuses _behDirection and _rotationLength, so ChangeDirection must have set them first.
		/// </summary>
		IEnumerator RotateCamera(Trajectory camTrajectory)
		{
			yield return null;
			Vector3 camDirection = Util.ZeroY(camTrajectory.GetStartDirection()).normalized;
			float t = 0f;
			while(t < _rotationLength)
			{
				t += Time.deltaTime;
				Vector3 newDirection = Vector3.Slerp(_behDirection, camDirection, t/_rotationLength);
				Beh.SetLookingTransformRotation(Quaternion.LookRotation(newDirection));
				yield return null;
			}
		}

		/// <summary>
		/// First waits until the pose-change callback clears _waitChangePos. It then picks the exit
		/// animation and then the final animation. The final choice runs second, so it can
		/// overwrite _dirMotion.
		/// </summary>
		IEnumerator ChangeOnlyPlayerPosToNormal()
		{
			_waitChangePos = true;
			Beh.PerformPoseTransitionNotsafely(Pose, EPose.NORMAL, Pose == EPose.NORMAL, delegate() {
				_waitChangePos = false;
			});
			while(_waitChangePos)
			{
				yield return null;
			}

			_waitChangePos = true;
			Beh.CurrentVP._transitionOutType = GetTransitionAnimationType(Beh.CurrentVP);
			_finalTransitionAnimationType = GetFinalTransitionAnimationType(Beh.CurrentVP);
			PlayerModel.AnimationEndedDelegate deleg = GetDelegationForTransitionAnimationType (Beh.CurrentVP._transitionOutType);


			Beh._theModel.DoTransitionAnim( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP._transitionOutType, deleg);
		}

		/// <summary>
		/// RunLeft and RunRight add a sideways crouch run before the model is hidden. Every other
		/// type hides the model as soon as the exit animation ends.
		/// </summary>
		PlayerModel.AnimationEndedDelegate GetDelegationForTransitionAnimationType(VantagePoint.TransitionOutAnimationType type){
			switch (type) {
			case VantagePoint.TransitionOutAnimationType.RunLeft:
				return delegate {
					DoRunCrouchLeft(delegate {
						Beh._theModel.SetVisibility(false);
					});
				};
			case VantagePoint.TransitionOutAnimationType.RunRight:
				return delegate {
					DoRunCrouchRight(delegate {
						Beh._theModel.SetVisibility(false);
					});
				};
			default:
				return delegate {
						Beh._theModel.SetVisibility(false);
					};
			}
		}

		/// <summary>
		/// Moves the player from 1 to 4 units left of the vantage point over 1 second, at speed 3
		/// over length 3.
		/// </summary>
		void DoRunCrouchLeft(PlayerModel.AnimationEndedDelegate onEnd)
		{
			Beh.StartCoroutine(MovePlayer(-1, 3, -1, null));
			Beh._theModel.StartRunCrouchLeft(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, onEnd);
		}
		void DoRunCrouchRight(PlayerModel.AnimationEndedDelegate onEnd)
		{
			Beh.StartCoroutine(MovePlayer(1, 3,  1, null));
			Beh._theModel.StartRunCrouchRight(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, onEnd);
		}


		/// <summary>
		/// Uses only the horizontal layout. dotRight above 0.5 means the two vantage points face
		/// within about 60 degrees of each other. dotFinal says on which side of the general point,
		/// along its right axis, the current point lies. A tank always gets a Drive type, chosen by
		/// the sign of dotFinal.
		/// </summary>
		FinalTransitionAnimationType GetFinalTransitionAnimationType(VantagePoint vp)
		{
			FinalTransitionAnimationType result;
			Transform generalVantagePoint = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint.transform;
			Vector3 dirToGeneral = generalVantagePoint.position - vp.transform.position;
			Util.ZeroY(dirToGeneral);
			float dotRight = Vector3.Dot(generalVantagePoint.right, vp.transform.right);
			float dotFinal = Vector3.Dot(generalVantagePoint.right, dirToGeneral.normalized);

			if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TANK) {
				result = (dotFinal > 0) ? FinalTransitionAnimationType.DriveLeft : FinalTransitionAnimationType.DriveRight;
			} else if (dotFinal < -0.5f && dotRight > 0.5f) {
				_dirMotion = -vp.transform.right;
				result = FinalTransitionAnimationType.RunLeft;
			} else if (dotFinal > 0.5f && dotRight > 0.5f) {
				_dirMotion = vp.transform.right;
				result = FinalTransitionAnimationType.RunRight;
			}else {
				result = FinalTransitionAnimationType.Default;
			}

			// The ray starts 1 unit above the chosen side point and is 2 units long. Ground,
			// terrain or default geometry must therefore lie within 1 unit above or below that
			// point's height, or the result falls back to Default.
			Ray ray = new Ray ();
			int mask =	(1 << Const.GroundLayer) | (1 << Const.TerrainLayer)
				| (1 << Const.DefaultLayer);
			switch (result) {
			case FinalTransitionAnimationType.RunLeft:
			case FinalTransitionAnimationType.DriveLeft:
				ray.origin = generalVantagePoint.position + generalVantagePoint.right * (-finalOffset) + Vector3.up;
				ray.direction = Vector3.down;

				break;
			case FinalTransitionAnimationType.RunRight:
			case FinalTransitionAnimationType.DriveRight:
				
				ray.origin = generalVantagePoint.position + generalVantagePoint.right * finalOffset + Vector3.up;
				ray.direction = Vector3.down;

				break;
			}

			if (!Physics.Raycast (ray, 2f, mask)) {
				result = FinalTransitionAnimationType.Default;
			}
			return result;
		}

		/// <summary>
		/// Tanks always leave with Default. If the general point lies more than about 37 degrees to
		/// a side (dot past 0.8), the player runs that way, and Tick adds the root-motion push.
		/// Otherwise, when the point lies ahead, the cover type decides the exit; cover types not
		/// listed keep Default.
		/// </summary>
		VantagePoint.TransitionOutAnimationType GetTransitionAnimationType(VantagePoint vp)
		{
			if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TANK) {
				return VantagePoint.TransitionOutAnimationType.Default;
			}
			VantagePoint.TransitionOutAnimationType result = VantagePoint.TransitionOutAnimationType.Default;
			Vector3 dirToGeneral = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint.transform.position - vp.transform.position;
			Util.ZeroY(dirToGeneral);
			float dotRight   = Vector3.Dot(vp.transform.right, dirToGeneral.normalized);
			float dotForward = Vector3.Dot(vp.transform.forward, dirToGeneral.normalized);
			if ( dotRight < -0.8f)
			{	
				_needApplyOffsetRootMotion = true;
				_dirMotion = -vp.transform.right;
				result = VantagePoint.TransitionOutAnimationType.RunLeft;
			}
			else if (dotRight > 0.8f)
			{
				_needApplyOffsetRootMotion = true;
				_dirMotion = vp.transform.right;
				result = VantagePoint.TransitionOutAnimationType.RunRight;
			}
			else if (dotForward > 0.0f)
			{
				switch (vp.CoverType)
				{
				case VantagePoint.CoverTypeEnum.CoverStandingRight:
					result = VantagePoint.TransitionOutAnimationType.RunLeft;
					break;
				case VantagePoint.CoverTypeEnum.CoverStandingLeft:
					result = VantagePoint.TransitionOutAnimationType.RunRight;
					break;
				case VantagePoint.CoverTypeEnum.CoverSitting:
					result = VantagePoint.TransitionOutAnimationType.JumpOverHigh;
					break;
				}
			}
			// Same ground test as the final type, but it probes 5 units sideways or forward from
			// the current vantage point. If nothing is hit, the method returns Default.
			Ray ray = new Ray ();
			int mask =	(1 << Const.GroundLayer) | (1 << Const.TerrainLayer)
				| (1 << Const.DefaultLayer);
			switch (result) {
			case VantagePoint.TransitionOutAnimationType.RunLeft:
				ray.origin = vp.transform.position + vp.transform.right * (-5) + Vector3.up;
				ray.direction = Vector3.down;
				break;
			case VantagePoint.TransitionOutAnimationType.RunRight:
				ray.origin = vp.transform.position + vp.transform.right * (5) + Vector3.up;
				ray.direction = Vector3.down;
				break;
			case VantagePoint.TransitionOutAnimationType.JumpOverHigh:
			case VantagePoint.TransitionOutAnimationType.JumpOverLow:
				ray.origin = vp.transform.position + vp.transform.forward * (5) + Vector3.up;
				ray.direction = Vector3.down;
				break;
			}

			if (!Physics.Raycast (ray, 2f, mask)) 
			{
				return VantagePoint.TransitionOutAnimationType.Default;
			}
		
			return result;
		}

		/// <summary>
		/// The duration is the chord length between the two unit directions divided by the
		/// configured speed. For example, opposite directions give 2, and at speed 4 that takes 0.5
		/// s. Vector3.Slerp clamps t, so the last frame ends exactly on camDirection.
		/// </summary>
		IEnumerator ChangeDirection(Trajectory camTrajectory)
		{
			Vector3 camDirection = Util.ZeroY(camTrajectory.GetStartDirection()).normalized;
			_behDirection = Beh.GetForwardLookingTransformRotation();
			_rotationLength = (camDirection - _behDirection).magnitude/PlayerHelper.Config.TransitionPlayerRotationSpeed;
			float t = 0f;
			while(t < _rotationLength)
			{
				t += Time.deltaTime;
				Vector3 newDirection = Vector3.Slerp(_behDirection, camDirection, t/_rotationLength);
				Beh.UpdateModelLookDirection(newDirection, 0.2f );
				yield return null;
			}
		}

		/// <summary>
		/// Snaps the trajectory's first point to the camera pose of the starting pose at the
		/// current vantage point. The player is moved to the general vantage point for a moment so
		/// that lastBind's transforms can be read there. The player's position and rotation are put
		/// back afterwards.
		/// </summary>
		void BindCameraByTrajectory(TransitionProfile profile)
		{
			CameraBinding firstBind =PlayerRoot.PlayerBehaviourParams().CameraBindForCurrentPoseAndCoverType(_startPose, Beh.CurrentVP.CoverType);
			Transform firstTransform = firstBind.Positioning.BindPositionTransform;
			Transform firstTarget = firstBind.Positioning.BindTargetTransform;
			profile.camTrajectory.MoveFirstPoint(firstTransform.position, Quaternion.LookRotation(firstTarget.position - firstTransform.position));
			Vector3 behPosition = Beh.transform.position;
			Quaternion behRotation = Beh.transform.rotation;

			Beh.PlaceTransformToGeneralVantagePoint();
			VantagePoint vp = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint;

			CameraBinding lastBind = PlayerRoot.PlayerBehaviourParams().CameraBindForCurrentPoseAndCoverType(EPose.COVER, vp.CoverType);
			Transform lastTransform = lastBind.Positioning.BindPositionTransform;
			Transform lastTarget = lastBind.Positioning.BindTargetTransform;
			Quaternion lastRotationLook = Quaternion.LookRotation(lastTarget.position - lastTransform.position);

			Vector3 offset =  lastTransform.localPosition + PlayerRoot.PlayerBehaviourParams().CameraOffsetForCurrentPoseAndCoverType(EPose.COVER, vp.CoverType);

			// The end camera looks along the vantage point's forward, tilted by its
			// DefaultPitchAngle, with an extra -3.3 degree pitch applied on top.
			Quaternion generalRotation = Quaternion.AngleAxis(vp.DefaultPitchAngle, Vector3.right);
			Quaternion lastRotationPitch = Quaternion.AngleAxis(-3.3f, Vector3.right);

			Vector3 direction = generalRotation * Vector3.forward;
			direction = (Vector3)(vp.transform.localToWorldMatrix * (Vector4)direction);

			generalRotation = Quaternion.LookRotation(direction);

			profile.camTrajectory.MoveLastPoint(vp.transform.position + generalRotation * offset,
			                                    generalRotation * lastRotationPitch);
			
			Beh.PlaceTransform(behPosition, behRotation);

			_cameraPreviewDummy = CameraPreviewDummy.Create();
			ITrajectoryMover mover = profile.camTrajectory.GetTrajectoryMovier();
			_cameraPreviewDummy.Init(mover);

			// The camera follows the preview dummy, blending in over 40% of its time, while the
			// FOV moves to the cover binding's FOV over the flight time.
			CameraRoot.CameraParameters cameraParameters = new CameraRoot.CameraParameters();
			cameraParameters.InitForTransition(_cameraPreviewDummy.gameObject, _cameraPreviewDummy._time * 0.4f, InterpolateType.LineMove);
			CameraRoot.BindCamera(cameraParameters, true);
			CameraRoot.CameraFovParameters fovParams = new CameraRoot.CameraFovParameters(lastBind.FOV)
			{
				TimeInterpolate = profile.camFlightTime
			};

			CameraRoot.BindCameraFOV(fovParams, true);
		}

		/// <summary>
		/// The dummy's completion callback clears the flag that Transition polls.
		/// </summary>
		void RunCameraByTrajectory(TransitionProfile profile)
		{
			_cameraPreviewDummy.Run(profile.camFlightTime, delegate() {
				_waitCameraTransition = false;
			});
		}

		/// <summary>
		/// Clearing the root-motion flag first keeps Tick from overwriting the positions that
		/// MovePlayer sets during the final run. CancelDelegate stops any pending exit-animation
		/// callback, such as the one that hides the model.
		/// </summary>
		void DoArrive()
		{
			_needApplyOffsetRootMotion = false;
			GameMessenger.Send(GameMessenger.Messages.PlayerStartArriveToVP);
			Beh.OccupyVantagePoint(LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint, Pose == EPose.COVER);
			Beh.PlaceTransform(Beh.CurrentVP.transform.position, Beh.CurrentVP.transform.rotation);
			Beh.UpdateModelLookDirection(Beh.CurrentVP.transform.forward, Beh.Params.AimingParameters);

			Beh._theModel.CancelDelegate();
			Beh._theModel.SetVisibility(true);
			DoFinalTransition(_finalTransitionAnimationType);
		}

		/// <summary>
		/// Moves the player along the vantage point's right axis at a fixed speed of 3, from offset
		/// to dir*len+offset. On the last frame t is clamped to len/3, and deleg fires before the
		/// final position is set.
		/// </summary>
		IEnumerator MovePlayer(float dir, float len, float offset, FinishMovingDelegate deleg)
		{
			float speed = 3;
			float t = 0f;
			float l = 0f;
			float maxT = len / speed;
			while (t < maxT)
			{
				t += Time.deltaTime;
				if(t >= maxT){
					t = maxT;
					if(deleg!= null) deleg();
				}
				
				l = dir * speed * t + offset;
				Beh.transform.position = 
					Beh.CurrentVP.transform.position + 
				Beh.CurrentVP.transform.right * l;
				
				yield return null;
			}
		}
		/// <summary>
		/// Interpolates linearly at the configured tank speed. If the two positions are equal, maxT
		/// is 0, the loop never runs and deleg is not invoked.
		/// </summary>
		IEnumerator MovePlayer(Vector3 fromPosition, Vector3 toPosition, Quaternion fromRotation, Quaternion toRotation, FinishMovingDelegate deleg)
		{
			float speed = PlayerHelper.Config.TankTransitionAppearSpeed;
			float t = 0f;
			float maxT = (toPosition - fromPosition).magnitude / speed;

			while (t < maxT)
			{
				t += Time.deltaTime;
				if(t >= maxT)
				{
					t = maxT;
					if(deleg !=  null) deleg();
				}

				Beh.transform.position = fromPosition * (1 - t/maxT) + toPosition * (t/maxT);
				Beh.transform.rotation = Quaternion.Lerp(fromRotation, toRotation, t/maxT);
				yield return null;
			}

		}

		/// <summary>
		/// For RunLeft, the player starts finalOffset units to the right and runs left to the
		/// vantage point. A standing cover stops at it exactly; other covers stop 1 unit short. The
		/// callback then starts the root-motion push and the cover-entry animation, which ends by
		/// clearing _waitArriveToCover. RunRight mirrors this.
		/// </summary>
		void DoFinalTransition(FinalTransitionAnimationType type)
		{
			switch (type) {
			case FinalTransitionAnimationType.RunLeft:
				Beh._theModel.StartRunCrouchLeft( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, null);
				bool needOffset = Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingLeft ||
					Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingRight;
				float maxPoint = (finalOffset + (needOffset ? 0 : -1) );
				Beh.StartCoroutine(MovePlayer(-1, maxPoint, finalOffset, delegate
				{
					_startPos = Beh.CurrentVP.transform.position;
					if(needOffset) _startPos -= Beh.CurrentVP.transform.right;
					_dirMotion = Beh.CurrentVP.transform.right;
					_needApplyOffsetRootMotion = true;
					
					Beh._theModel.DoTransitionFromRunCrouchLeft( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType, delegate {
						_waitArriveToCover = false;
					});
				}));
				break;
			case FinalTransitionAnimationType.RunRight:
				Beh._theModel.StartRunCrouchRight( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, null);
				bool needOffset2 = Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingLeft ||
					Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverStandingRight;
				float maxPoint2 = (finalOffset + (needOffset2 ? 0 : -1) );
				Beh.StartCoroutine(MovePlayer(1, maxPoint2, -finalOffset, delegate
				{

					_startPos = Beh.CurrentVP.transform.position;
					if(needOffset2) _startPos += Beh.CurrentVP.transform.right;
					_dirMotion = -Beh.CurrentVP.transform.right;
					_needApplyOffsetRootMotion = true;
					
					Beh._theModel.DoTransitionFromRunCrouchRight( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType, delegate {
						_waitArriveToCover = false;
					});
				}));
				break;

			// Turning 180 degrees about Y flips the right vector, so the tank appears
			// TankTransitionAppearOffset units to the vantage point's right and drives to it. Its
			// rotation stays fixed because the from and to rotations are equal.
			case FinalTransitionAnimationType.DriveRight:
				Beh._theModel.StartRunCrouchLeft( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, null);
				Quaternion rotation = Beh.CurrentVP.transform.rotation * Quaternion.Euler(0, 180, 0);
				Beh.StartCoroutine(MovePlayer( Beh.CurrentVP.transform.position - rotation * Vector3.right 
				              * PlayerHelper.Config.TankTransitionAppearOffset, Beh.CurrentVP.transform.position,
				              rotation,
				              rotation,
				delegate
				{
					_waitArriveToCover = false;
				}));

				break;

			// Starts the tank the same offset to the vantage point's left, keeping the vantage
			// point's own rotation.
			case FinalTransitionAnimationType.DriveLeft:
				Beh._theModel.StartRunCrouchRight( PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, null);
				Quaternion rotation2 = Beh.CurrentVP.transform.rotation;
				Beh.StartCoroutine(MovePlayer( Beh.CurrentVP.transform.position - rotation2 * Vector3.right 
				              * PlayerHelper.Config.TankTransitionAppearOffset, Beh.CurrentVP.transform.position,
				              rotation2,
				              rotation2,
				delegate
				{
					_waitArriveToCover = false;
				}));

				break;
			default:
				Beh._theModel.DoArriveToCover(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType, delegate {
					_waitArriveToCover = false;
				});
				break;
			}
		}
		
		/// <summary>
		/// Runs the whole sequence. The player changes pose and plays the exit animation, then a
		/// fade or a camera flight follows, then the arrival. Cover enter or exit messages and
		/// tutorial analytics are sent last, followed by PlayerFinishTransition. With no
		/// trajectory, the fade branch never moves the player or calls DoArrive.
		/// </summary>
		IEnumerator Transition(TransitionProfile profile)
		{
			yield return null;
			yield return new WaitForSeconds(PlayerHelper.Config.DelayAfterBlockingComplete);
			InitCamera();
			yield return Beh.StartCoroutine(ChangeOnlyPlayerPosToNormal());
			yield return new WaitForSeconds(1.2f);
			if(!TutorialRoot.IsMainCompleted())
			{
				if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("CAMERA_1"))
				{
					GameAnalytics.TutorialStepCompleted("CAMERA_1");
				}
				if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("CAMERA_3"))
				{
					GameAnalytics.TutorialStepCompleted("CAMERA_3");
				}
			}

			if(null == profile.camTrajectory)
			{
				yield return new WaitForSeconds(1.0f);
				MainSingleton.NUI.fader.FadeIn(0.7f, Color.black);
				yield return new WaitForSeconds(0.7f);
				Beh._theModel.SetVisibility(true);
				GameMessenger.Send(GameMessenger.Messages.PlayerStartArriveToVP);
				MainSingleton.NUI.fader.FadeOut(0.7f, Color.black);
			}
			else
			{
				if(null != profile.camTrajectory)
				{
					BindCameraByTrajectory(profile);
				}
				HUD_Controller.ShowMessage(HUD_Message.MessagePriority.GOGOGO, Zenmetor.Localization.Strings.GetString("IDS_MESSAGE_AFTER_BLOCKING_WIN"), PlayerHelper.Config.TransitionTimeGoGoGo);
				_waitCameraTransition = true;
				RunCameraByTrajectory(profile);
				/* Start doing final animations */
				while(_waitCameraTransition)
				{
					yield return new WaitForFixedUpdate();
				}
				
				_waitArriveToCover = true;
				DoArrive();
				
				while(_waitArriveToCover)
				{
					yield return new WaitForFixedUpdate();
				}
				Beh._theModel.StartIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType);

				// Tanks and CoverNone points report leaving cover; any other cover type reports
				// entering it.
				if(Beh.CurrentVP.CoverType != VantagePoint.CoverTypeEnum.CoverNone &&
					PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.TANK)
				{
					GameMessenger.Send(GameMessenger.Messages.PlayerEnterCover);
				}
				else
				{
					GameMessenger.Send(GameMessenger.Messages.PlayerExitCover);
				}
			}
			
			if(!TutorialRoot.IsMainCompleted())
			{
				if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("CAMERA_2"))
				{
					GameAnalytics.TutorialStepCompleted("CAMERA_2");
				}
				if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("CAMERA_4"))
				{
					GameAnalytics.TutorialStepCompleted("CAMERA_4");
				}
			}
			
			GameMessenger.Send(GameMessenger.Messages.PlayerFinishTransition);
		}
		
		/// <summary>
		/// Stops every coroutine on Beh, not only those started here, so leaving this state early
		/// halts the transition wherever it is.
		/// </summary>
		public override void Exit()
		{
			Beh.StopAllCoroutines();
		}

		/// <summary>
		/// Always false, so the cover cannot be changed while this state is active.
		/// </summary>
		public override bool ReadyToChanngeCover
		{
			get { return false; }
		}
		
	}
}
