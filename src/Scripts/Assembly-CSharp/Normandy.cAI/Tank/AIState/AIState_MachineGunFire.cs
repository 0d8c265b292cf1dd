/*
 * Runs a tank's machine-gun burst as a state. Enter checks the tank, its machine gun and its
 * target, then joins the hivemind's machine-gun queue. Tick waits for a ticket, then for the
 * configured time sweeps the aim from side to side around the target and fires while sweeping.
 * When the time runs out the state finishes, and Exit stops the gun and releases the ticket.
 */
using UnityEngine;

namespace Normandy.AITank
{
	public class AIState_MachineGunFire : AIState_Base
	{

		public AIState_MachineGunFireInfo _info = new AIState_MachineGunFireInfo ();

		private bool _amming;


		private Vector3 _targetPos;
		private bool _fire;
		private bool _shooting;
		private float _shotWaitTime = 1f;
		
		AimingType _aimmingState;
		
		public override IViewer GetViewer ()
		{
			AIState_MachineGunFireViewer viewer = ScriptableObject.CreateInstance (typeof(AIState_MachineGunFireViewer)) as AIState_MachineGunFireViewer;
			viewer.Info = _info;
			return viewer;
		}
		
		public override void Enter ()
		{
			if (Beh == null) {
				return;
			}

            if (Beh.ParentBlocking != LevelRoot.CurrentBlocking)
            {
                Beh.StateFinished();
                return;
            }
			
			if (!Beh.HasMachineGun ()) {
				Beh.StateFinished ();
				return;
			}
			
			if (!Beh.GetTargetFireByType (_info.targetType, out _targetPos)) {
				Beh.StateFinished ();
				return;
			}

			if (!_info.fullRotation && Beh.Model.MachinegunLackTarget (_targetPos)) {
				Beh.StateFinished ();
				return;
			}
			LevelRoot.CurrentBlocking.Hivemind.RegistrateTankShotMachinegunQueue (Beh);
			
			_amming = false;
			_fire = false;
			_shooting = false;
			
			_aimmingState = AimingType.NotAmming;

		}
		
		public override void Tick ()
		{
			if (Beh == null || !Beh.IsAlive) {
				return;
			}

            if (Beh.ParentBlocking != LevelRoot.CurrentBlocking)
            {
                Beh.StateFinished();
                return;
            }

			if (!_shooting) {
				AIHivemind.TankShotGunInfo shotInfo = LevelRoot.CurrentBlocking.Hivemind.RetrieveTankShotMachinegunDestination (Beh, true);
				if (shotInfo != null) {
					_shooting = true;
					_fire = false;
					// The burst window starts only once the ticket is granted; with the default
					// time of 5 seconds the state ends about 5 seconds later.
					_shotWaitTime = _info.time;
					ChangeTarget (Beh);
				}
				return;
			}

			if(_shotWaitTime >= 0.0f)
			{
				_shotWaitTime -= Time.deltaTime;
			}
			
			if(_shotWaitTime < 0.0f)
			{
				Beh.StateFinished();
				return;
			}

			// A new sweep offset is chosen whenever the previous look-at callback has cleared the
			// aiming flag.
			if (!_amming) {
				ChangeTarget (Beh);
			}

			// The gun stays silent during the first swing to the pre-aim side and fires from the
			// first left sweep on; _fire limits FireMachineGun to one call per firing stretch.
			if (_aimmingState == AimingType.PreAmming || _aimmingState == AimingType.NotAmming) {
				_fire = false;
				Beh.StopFireMachineGun ();
			} else {
				if (!_fire) {
					_fire = true;
					Beh.FireMachineGun ();
				}
			}
		}
		
		public override void Exit ()
		{
			if (Beh == null) {
				return;
			}
			Beh.StopFireMachineGun ();
			LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotMachinegunTicket (Beh);
		}
		
		public override string GetDebugName ()
		{
			return "Machine \n Gun Fire";
		}
		
		/// <summary>
		/// Offsets are 1.5 units along the horizontal perpendicular of the barrel-to-target
		/// direction, plus a random vertical shift of up to 0.5. The state goes from NotAmming to
		/// PreAmming (-1.5), then LeftAmming (+1.5) and RightAmming (-1.5) alternate.
		/// </summary>
		void ChangeTarget (AITankBehaviour_Wrapper beh)
		{
			if(beh == null){
				return;
			}

			_amming = true;
			Vector3 targ = _targetPos - beh.Model.BarrelTransform.position;
			var crossDir = Vector3.Cross (targ.normalized, Vector3.up);
			targ.y = 0;
			
			switch (_aimmingState) {
			case AimingType.NotAmming:
			    _aimmingState = AimingType.PreAmming;
			    crossDir = -1.5f * crossDir;
				break;
			case AimingType.LeftAmming:
				crossDir = -1.5f * crossDir;
				_aimmingState = AimingType.RightAmming;
				break;
			case AimingType.PreAmming:
				crossDir = 1.5f * crossDir;
				_aimmingState = AimingType.LeftAmming;
				break;
			case AimingType.RightAmming:
				crossDir = 1.5f * crossDir;
				_aimmingState = AimingType.LeftAmming;
				break;
			default:
				break;
			}
			
			crossDir += Vector3.up * Random.Range(-0.5f,0.5f);
			
			
			// fullRotation turns the whole tower; otherwise only the machine gun turns, and Enter
			// has already checked that it can reach the target.
			if(_info.fullRotation){
				beh.Model.DoTowerLookAtTarget (_targetPos + crossDir, delegate() {
					_amming = false;
				});
			} else {
				beh.Model.DoMachinegunLookAtTarget (_targetPos + crossDir, delegate() {
					_amming = false;
				});
			}
		}
	}
	
}
