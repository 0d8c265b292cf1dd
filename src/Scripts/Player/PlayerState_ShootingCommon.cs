/*
 * Shared per-frame checks for the player's shooting-related states. Each CommonCheck_ method reads
 * input or game status; when its condition holds, it asks Beh to switch state and returns true,
 * otherwise it returns false. Leaving for death, reload, grenade or a side move drops scope pose
 * to NORMAL, and the debug free-movement path is the exception. Scope toggling re-enters the
 * caller's own state type. The aiming helpers turn touch deltas into look rotation and steer the
 * model's look from the camera binds, the current vantage point, or a blend of the two.
 */
using UnityEngine;
using Zenmetor.Localization;
namespace Normandy.Player
{
	abstract class PlayerState_ShootingCommon : PlayerState_Common
	{
		protected void ProcessAimingWithTouch()
		{
			Vector3 delta = GameInput.TouchDelta;
			DebugRoot.AddTouchDelta();
			if (delta != Vector3.zero)
			{
				// Touch delta is scaled by the sensitivity setting, and the +0.001 keeps the
				// factor nonzero at sensitivity 0. Example: Sensitivity 50 and delta.x 10 give 10
				// × 0.501 = 5.01.
				float deltaX = delta.x * (MainSingleton.PlayerData.Sensitivity / 100f + 0.001f);
				// Vertical input is inverted and scaled by the vertical/horizontal aiming ratio,
				// so a ratio of 0.5 halves the vertical turn relative to the horizontal one.
				float deltaY = -delta.y * (MainSingleton.PlayerData.Sensitivity / 100f + 0.001f) * Beh.Params.AimingParameters.SensivityVertical / Beh.Params.AimingParameters.SensivityHorizontal;
				// When zoomed below the default FOV, rotation shrinks in proportion: Fov 30
				// against DefaultFOV 60 halves both deltas.
				if (CameraRoot.Fov < CameraRoot.DefaultFOV)
				{
					deltaX *= CameraRoot.Fov / CameraRoot.DefaultFOV;
					deltaY *= CameraRoot.Fov / CameraRoot.DefaultFOV;
				}
				if (Pose == EPose.SCOPE)
				{
					// Scope pose recomputes both deltas from the raw input, which discards the FOV
					// scaling above. ScopeSensitivity 50 gives a factor of 50/200 + 0.0005 =
					// 0.2505.
					deltaX = delta.x * (MainSingleton.PlayerData.ScopeSensitivity / 200f + 0.0005f);
					deltaY = -delta.y * (MainSingleton.PlayerData.ScopeSensitivity / 200f + 0.0005f) * Beh.Params.AimingParameters.SensivityVertical / Beh.Params.AimingParameters.SensivityHorizontal;
				}
				Beh.ChangeLookingTransformRotation(deltaX, deltaY);
			}
			else
			{
				// The rotation call is still made with zeros when there is no touch delta, so it
				// runs on every aiming tick.
				Beh.ChangeLookingTransformRotation(0, 0);
			}
		}
		protected void UpdateModelLookByAiming()
		{
			// Aim direction is the unit vector from the camera position bind toward the camera
			// target bind.
			Beh.UpdateModelLookDirection(Vector3.Normalize(Beh.CameraTargetBind.position - Beh.CameraPositionBind.position), Beh.Params.AimingParameters);
		}
		protected void UpdateModelLookByVP()
		{
			if (Beh.CurrentVP != null)
				Beh.UpdateModelLookDirection(Beh.CurrentVP.transform.forward, Beh.Params.AimingParameters);
		}
		protected void UpdateModelLookByPart(float part)
		{
			// Linear blend from the vantage point's forward (part 0) to the aim direction (part
			// 1). The sum isn't renormalized, so part 0.5 with perpendicular unit inputs gives a
			// vector of length about 0.71.
			if (Beh.CurrentVP != null)
				Beh.UpdateModelLookDirection((1f - part) * Beh.CurrentVP.transform.forward + part * Vector3.Normalize(Beh.CameraTargetBind.position - Beh.CameraPositionBind.position), Beh.Params.AimingParameters);
		}
		protected void ResetModelLook()
		{
			Beh.ResetModelLookDirection();
		}
		protected bool CommonCheck_Death()
		{
			if (!PlayerRoot.IsAlive)
			{
				// Scope pose isn't carried into death; any other pose passes through.
				Beh.ChangeState<State_DEATH>(Pose == EPose.SCOPE ? EPose.NORMAL : Pose);
				return true;
			}
			return false;
		}
		protected bool CommonCheck_Cover()
		{
			// The cover button toggles between cover and normal pose, always entering IDLE.
			if (GameInput.GetButtonDown(GameInput.Buttons.Cover))
			{
				if (Pose == EPose.COVER)
				{
					Beh.ChangeState<State_IDLE>(EPose.NORMAL);
				}
				else
				{
					Beh.ChangeState<State_IDLE>(EPose.COVER);
				}
				return true;
			}
			return false;
		}
		protected bool CommonCheck_LevelFinished()
		{
			// Only reports the finished status; unlike the other checks, it requests no
			// transition.
			if (WinLoseConditionChecker.IsLevelFinished)
			{
				return true;
			}
			return false;
		}
		protected void DoPreLevelFinished()
		{

			// Both branches end in IDLE with NORMAL pose. A non-normal pose also starts returning
			// the looking rotation to its default, with argument 5.
			if (Pose != EPose.NORMAL)
			{
				Beh.GoToDefaultLookingTransformRotation(5f);
				Beh.ChangeState<State_IDLE>(EPose.NORMAL);
			}
			else
			{
				Beh.ChangeState<State_IDLE>(EPose.NORMAL);
			}
		}

		protected bool CommonCheck_Scope<THIS_TYPE>(object param) where THIS_TYPE : PlayerState, new()
		{
			// Re-enters the caller's own state type with the same param, so the state keeps its
			// context and only the pose flips.
			if (GameInput.GetButtonDown(GameInput.Buttons.Scope))
			{
				if (Pose == EPose.SCOPE)
				{
					Beh.ChangeState<THIS_TYPE>(EPose.NORMAL, param);
				}
				else
				{
					Beh.ChangeState<THIS_TYPE>(EPose.SCOPE, param);
				}
				return true;
			}
			return false;
		}
		protected bool CommonCheck_Move()
		{
			return CommonCheck_Move(EChangeVPExitType.IDLE);
		}
		protected bool CommonCheck_Move(EChangeVPExitType type)
		{
			
			// Debug free movement works like this: releasing the left mouse button over a HUD
			// element in the lower half of the screen (Unity mouse y starts at the bottom)
			// raycasts into the world. The player then moves to a new vantage point created at the
			// hit.
			if (DebugRoot.FreeMovement && Input.GetMouseButtonUp(0) && UICamera.selectedObject && UICamera.selectedObject.GetComponent<HUDRoot>())
			{
				if (Input.mousePosition.y < Screen.height / 2)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;

					if (Physics.Raycast(ray, out hit))
					{
						GameObject go = new GameObject();
						VantagePoint freeVp = go.AddComponent<VantagePoint>();
						freeVp.transform.position = hit.point;
						// The new point looks along the player-to-hit line, past the hit. With the
						// player at the origin and the hit at (0,0,10), it aims at (0,0,20).
						freeVp.transform.LookAt(Beh.transform.position + (hit.point - Beh.transform.position)*2);
						// Unlike the left/right moves below, this keeps the current pose, scope
						// included.
						Beh.ChangeState<State_CHANGE_VP>(Pose, new ChangeVPParam(type, freeVp));
						return true;
					}
					
				}
			}
			
			// Left is tested first, so releasing both buttons in one frame moves left. A missing
			// neighbour on that side leaves the input ignored.
			if (GameInput.GetButtonUp(GameInput.Buttons.Left) && Beh.CurrentVP.LeftVantagePoint != null)
			{
				if (Pose == EPose.SCOPE)
				{
					Beh.ChangeState<State_CHANGE_VP>(EPose.NORMAL, new ChangeVPParam(type, true));
				}
				else
				{
					Beh.ChangeState<State_CHANGE_VP>(Pose, new ChangeVPParam(type, true));
				}
				return true;
			}
			if (GameInput.GetButtonUp(GameInput.Buttons.Right) && Beh.CurrentVP.RightVantagePoint != null)
			{
				if (Pose == EPose.SCOPE)
				{
					Beh.ChangeState<State_CHANGE_VP>(EPose.NORMAL, new ChangeVPParam(type, false));
				}
				else
				{
					Beh.ChangeState<State_CHANGE_VP>(Pose, new ChangeVPParam(type, false));
				}
				return true;
			}
			return false;
		}
		protected bool CommonCheck_ReloadAndAmmo()
		{
			// Reload triggers on a manual press with a non-full clip, on an empty clip, or in
			// cover when the weapon reports it needs a reload.
			if ((GameInput.GetButtonDown(GameInput.Buttons.Reload) && !PlayerWeaponRoot.IsClipFullCurWeapon())
				|| PlayerWeaponRoot.IsClipEmptyCurWeapon()
				|| (Pose == EPose.COVER && PlayerWeaponRoot.NeedReloadCurWeapon()))
			{
				// IsBlockingWork selects RELOAD; otherwise the state drops to IDLE. Both keep the
				// pose, with scope mapped to normal.
				if (Beh.IsBlockingWork)
					Beh.ChangeState<State_RELOAD>(Pose == EPose.SCOPE ? EPose.NORMAL : Pose);
				else
					Beh.ChangeState<State_IDLE>(Pose == EPose.SCOPE ? EPose.NORMAL : Pose);
				return true;
			}
			return false;
		}
		protected bool CommonCheck_OpenFire()
		{
          
			// Fire uses the held state, not a press edge, so holding fire starts shooting on any
			// tick unless FriendlyFire is set. Only scope is preserved; cover and the other poses
			// shoot in NORMAL.
			if (!Beh.FriendlyFire && GameInput.GetButtonPressed(GameInput.Buttons.Fire))
			{
				if (Pose == EPose.SCOPE)
				{
					Beh.ChangeState<State_SHOOTING>(EPose.SCOPE);
				}
				else
				{
					Beh.ChangeState<State_SHOOTING>(EPose.NORMAL);
				}
				return true;
			}
			return false;
		}
		protected bool CommonCheck_Grenade()
		{
			// Acts on button release. With no grenades it opens the store and still returns false,
			// so the caller's remaining checks run.
			if (GameInput.GetButtonUp(GameInput.Buttons.ThrowGrenade))
			{
				if (CanPlayerUseGrenade())
				{
					UseGrenade();
					return true;
				}
				BuyGrenades();
			}
			return false;
		}
		protected bool CommonCheck_Stationary()
		{
			// A gun placed at the current vantage point switches straight to stationary idle in
			// NORMAL pose.
			if (Beh.CurrentVP.PlacedStationaryGun != null)
			{
				Beh.ChangeState<State_STATIONARY_IDLE>(EPose.NORMAL);
				return true;
			}
			return false;
		}
		private bool CanPlayerUseGrenade()
		{
			return MainSingleton.PlayerData.GrenadesAmount > 0;
		}
		private void TryUseGrenade()
		{
			if (CanPlayerUseGrenade())
			{
				UseGrenade();
			}
		}
		private void UseGrenade()
		{
			Beh.ChangeState<State_GRENADE_THROW>(Pose == EPose.SCOPE ? EPose.NORMAL : Pose);
		}
		public void BuyGrenades()
		{
			// UseGrenade is handed to the popup's Init as its callback.
			InMissionStorePopup.Open()
				.Init(
					Strings.GetString("In Mission Store"),
					new InMissionStoreContext("grenades_3","grenades_15"),
					UseGrenade);
		}
		/////////////////////////////////////////////////
		//bazooka
		/////////////////////////////////////////////////
		private bool CanPlayerUseBazooka()
		{
			return true;
		}
	}
}
