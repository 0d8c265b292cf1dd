/*
 * Keeps an AI human seated in a vehicle slot. Enter claims the slot and its fire point, attaches
 * the human and starts the slot's sitting animation. Exit frees the slot, detaches the human,
 * shows the weapon and hands the hivemind ticket back. Each Tick hides the weapon and reacts to
 * the slot's vehicle state first; only if that changed nothing does it run the reloader or
 * motorbike update.
 */
using Random = UnityEngine.Random;
using UnityEngine;

namespace Normandy.AIHuman
{
    class AIHumanState_SitIntoVehicle : AIHumanState_Base
    {
        VehicleSlot _slot;
        bool _needDefaultAnimation;
        bool _weaponVisible = true;

        public AIHumanState_SitIntoVehicle(VehicleSlot slot)
        {
            _slot = slot;
        }

        public override void Enter()
        {
            // The fire point is closed to other users only for slots that have a type.
            if(_slot.SlotType != EVehicleSlotType.None && Beh.CurrentFP)
                Beh.CurrentFP.Usable = false;

            DoDefaultAnimation();
            _slot.Used = true;
            
            Beh.AttachToCurrentFirePoint();
            _weaponVisible = true;
            Beh._transform.localRotation = Quaternion.identity;
            Beh._transform.GetComponentInChildren<AIModel>().Model.transform.localScale = Vector3.one;
        }

        public override void Exit()
        {
            _slot.Used = false;
            Beh.DetachFromCurrentFirePoint();
            Beh.Weapon.Visible = true;
            
            if (Beh.Hivemind)
            {
                Beh.Hivemind.ReleaseSitIntoVehicleTicket(Beh);
            }
        }

        public override void Tick()
        {
            if (Beh.Weapon != null && _weaponVisible)
            {
                _weaponVisible = true;
                // The weapon stays hidden while the human is seated; Exit makes it visible again.
                Beh.Weapon.Visible = false;
            }

            // A true result means the state was changed or the vehicle event was handled, so the
            // slot updates below are skipped.
            if (DoByVehicleState())
                return;
            
            switch (_slot.SlotType)
            {
                case EVehicleSlotType.Cannon_Reloader:
                {
                    ReloaderUpdate();
                    break;
                }
                
                case EVehicleSlotType.Moto_Drive_Type:
                {
                    MotoDriverUpdate();
                    break;
                }
            }

            if(!Beh.Ally)
                Beh.SpeechTiming.UpdateSpeechTiming();
        }

        void ReloaderUpdate()
        {
            // Switching back to Work_State at once means each reload request starts only one
            // reload animation.
            if (_slot.VehicleState == VehicleState.NeedReload_State)
            {
                _slot.VehicleState = VehicleState.Work_State;
                // The callback only raises a flag; the default sitting animation restarts on the
                // next tick that sees it.
                Beh.Model.DoReloadCannon(() => { _needDefaultAnimation = true; });
            }

            if (_needDefaultAnimation)
            {
                _needDefaultAnimation = false;
                DoDefaultAnimation();
            }
        }

        bool DoByVehicleState()
        {
            switch (_slot.VehicleState)
            {
                case VehicleState.Escaped_State:
                    // The escape starts from the slot's position.
                    Beh.StateMachine.ChangeState(new AIHumanState_Escape(_slot.TransformSlot.position));
                    return true;
                
                case VehicleState.Park_State:
                    Beh.OnPark();
                    return true;
                
                case VehicleState.Dead_State:
                    ApplyExplosion();
                    return true;
                
                default:
                {
                    // In any other vehicle state, losing the fire point drops the human back to
                    // idle.
                    if (Beh.CurrentFP == null)
                    {
                        Beh.StateMachine.ChangeState(new AIHumanState_Idle());
                        return true;
                    }

                    return false;
                }
            }
        
        }

        void ApplyExplosion()
        {
            // Builds a one-off explosion at the human's position, owned by the player. Both damage
            // values equal the human's current health and both ranges are 1.
            GameObject explGO = new GameObject("airStrikeExplosion", typeof(Explosion));
            Explosion explosion = explGO.GetComponent<Explosion>();
            explosion.explosionType = EffectsRoot.ExplosionType.AirStrike;

            explGO.transform.position = Beh._transform.position;

            SerializableProjectileLaunchParameters parameters = new SerializableProjectileLaunchParameters();
            parameters.Owner = WeaponOwner.Player;
            parameters.Damage1 = Beh.Health;
            parameters.Damage2 = Beh.Health;
            parameters.Range1 = 1f;
            parameters.Range2 = 1f;
            parameters.FirePosition = Beh._transform.position;
            parameters.EndPosition = Beh._transform.position;
            parameters.PowerExplosion = 100f;
            parameters.WeaponType = WeaponType.VEHICLE_EXPLOSION;

            explosion.Fire(parameters);

        }
        void MotoDriverUpdate()
        {
            // The slot angle is blended using the bounds -40 and 40.
            Beh.Model.BlendSittingInVehicleSlotAnimations(_slot.SlotType, _slot.BaseAnimation, _slot.Angle, -40f, 40f);
        }
        
        //debug
        public override string DebugString()
        {
            return "\nSitIntoVehicle";
        }

        void DoDefaultAnimation()
        {
            Beh.Model.StartSittingInVehicleSlot(_slot.SlotType, _slot.BaseAnimation);
        }                                                                                                                  
        
        public override bool IsVehicleSitters()
        {
            // Only VEHICLE_USER humans count, which lets OnChangeBlocking in the state machine
            // leave them in their seats.
            return Beh.EnemyAIType == EnemyAIType.VEHICLE_USER;
        }
    }
}
