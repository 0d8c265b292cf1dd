/*
 * Runs a tank's main-gun attack as a state. Enter checks that the tank is alive, in the current
 * blocking, armed, unblocked and has a reachable target, then joins the hivemind's gun queue. Tick
 * waits for a shot ticket, turns the turret, puts a warning marker on the player's vantage point,
 * counts down the warning time and fires. After the shot it marks the occupied artillery slot as
 * needing reload, finishes the state and releases the ticket, while Exit removes the marker and
 * releases the ticket, which also covers exits before the shot.
 */
using UnityEngine;
using System;

namespace Normandy.AITank
{
	public class AIState_GunFire : AIState_Base
	{

		public AIState_GunFireInfo _info = new AIState_GunFireInfo ();

		private bool _amming;
		private bool _reloaded = true;

		private Vector3 _targetPos;

		private VantagePoint _playerVP;
		private float _timeoutForShoting;
		private bool _shooting;
		private bool _addedWarningMarker;
		private VantagePoint.WarningMarker _warningMarker;

		public override IViewer GetViewer ()
		{
			AIState_GunFireViewer viewer = ScriptableObject.CreateInstance (typeof(AIState_GunFireViewer)) as AIState_GunFireViewer;
			viewer.Info = _info;
			return viewer;
		}

		public override void Enter ()
		{
			if (Beh == null || !Beh.IsAlive) {
				return;
			}

            if (Beh.ParentBlocking != LevelRoot.CurrentBlocking)
            {
                Beh.StateFinished();
                return;
            }

            if (!Beh.HasGun ()) {
				Beh.StateFinished ();
				return;
			}
			if (CheckBlockingSlot()) {
				Beh.StateFinished();
				return;
			}

			if (!Beh.GetTargetFireByType (_info.targetType, out _targetPos)) {
				Beh.StateFinished ();
				return;
			}

			// Without turret turning, a target the model reports outside maxAngleTurnTurret ends
			// the state before any queue entry is made.
			if (!_info.turnTurret && Beh.Model.TankLackTarget (_targetPos, _info.maxAngleTurnTurret)) {
				Beh.StateFinished ();
				return;
			}
			LevelRoot.CurrentBlocking.Hivemind.RegistrateTankShotGunQueue (Beh);
			_shooting = false;
			_addedWarningMarker = false;
			// The countdown starts from the same warning time the player's marker lasts, and both
			// begin on the first tick after aiming, so the gun fires as the marker's time runs
			// out.
			_timeoutForShoting = PlayerHelper.Config.WarningTankTime;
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
				// Polled every tick until the hivemind hands back shot info; the player's vantage
				// point is captured at that moment, so a player who later moves elsewhere gets no
				// marker.
				AIHivemind.TankShotGunInfo shotInfo = LevelRoot.CurrentBlocking.Hivemind.RetrieveTankShotGunDestination (Beh, true);
				if (shotInfo != null) {
					_shooting = true;
					_amming = true;
					_playerVP = null;
					if (_info.targetType == TargetTypeFire.PLAYER) {
						_playerVP = PlayerRoot.CurrentVP;
					}
					Beh.Model.DoTowerLookAtTarget (_targetPos, delegate() {
						_amming = false;
					});
				}
				return;
			}

			if (_amming) {
				return;
			}
			
			if (CheckBlockingSlot()) {
				Beh.StateFinished();
				return;
			}

			if (!Beh.HasGun()) {
				Beh.StateFinished();
				return;
			}

    		// Added once, after aiming, and only if the player is still at the vantage point
    		// captured when the ticket was granted.
    		if (!_addedWarningMarker) {
    			_addedWarningMarker = true;
    			if (PlayerRoot.CurrentVP == _playerVP && _playerVP != null) {
    				_warningMarker = new VantagePoint.WarningMarker(
    					WarningMarkerType.TANK, 
    					PlayerHelper.Config.WarningTankTime, 
    					PlayerHelper.Config.WarningTankGlowTime);
    				_playerVP.AddWarningMarker(_warningMarker);
    			}
    		}

			// Example: with a warning time of 2 seconds the barrel fires on the first tick after
			// about 2 seconds of post-aim ticks, once the timer goes negative.
			if (_timeoutForShoting >= 0) {
				_timeoutForShoting -= Time.deltaTime;
				return;
			} else {
				Beh.BarrelShoot (_targetPos, _playerVP);
				SendNeedReloadGun();
				Beh.StateFinished ();
				if(LevelRoot.CurrentBlocking.Hivemind){
					LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotGunTicket (Beh);
				}
			}
			
		}

        /// <summary>
        /// Moves the first occupied artillery gun slot from working to needing reload; a tank with
        /// no human slots is left as it is.
        /// </summary>
        void SendNeedReloadGun()
        {
            if (Beh == null || !Beh.IsAlive)
            {
                return;
            }
            if (Beh.vehicleParameters.HumanSlots.Count <= 0)
            {
                return;
            }
            var findingSlot = Beh.vehicleParameters.HumanSlots.Find(delegate(VehicleSlot s)
            {
                return s.SlotType == EVehicleSlotType.Gun_Artillery && s.Used;
            });
            if (findingSlot != null && findingSlot.VehicleState == VehicleState.Work_State)
            {
                findingSlot.VehicleState = VehicleState.NeedReload_State;
            }
        }
		
		/// <summary>
		/// Returns true when an unoccupied slot of any gun-fire blocking kind exists, which ends
		/// the state at Enter and again after aiming.
		/// </summary>
		bool CheckBlockingSlot ()
		{
            if (_reloaded == false)
            {
                return false;
            }
			if (Beh == null) {
				return false;
			}
			var findingSlot = Beh.vehicleParameters.HumanSlots.Find (delegate(VehicleSlot s) {
				return     (s.BlockingType == EmptySlotBlokingType.Blocking_GunFire
					 || s.BlockingType == EmptySlotBlokingType.Blocking_GunFire_MachineGunFire
					 || s.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire
					 || s.BlockingType == EmptySlotBlokingType.Blocking_Move_GunFire_MachineGunFire
					) && !s.Used;
			});
			
			return findingSlot != null;
		}

		void ReleaseTikets ()
		{
			if (Beh == null) {
				return;
			}
			if(LevelRoot.CurrentBlocking.Hivemind){
				LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotGunTicket (Beh);
			}
		}

		public override void Exit ()
		{
			if (_playerVP != null) {
				_playerVP.RemoveWarningMarker (_warningMarker);
			}
			ReleaseTikets ();
		}

		public override string GetDebugName ()
		{
			return "Gun Fire";
		}
	}
}
