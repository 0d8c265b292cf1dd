/*
 * Drives one AI human through a series of state objects. ChangeState exits the old state, binds
 * the new one to the AIHumanBehaviour and enters it, and Update then ticks it every frame. Two
 * messenger messages come in from outside: arriving at a vantage point parks living allies, and a
 * change of blocking sends allies to idle and makes enemies either surrender or die. Questions
 * about targeting, standing pose and vehicle seating are answered by the current state.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace Normandy.AIHuman
{
    public class AIHumanStateMachine : UnityEngine.MonoBehaviour
    {
        IAIHumanState _state;

        AIHumanBehaviour _behaviour;

        void Awake()
        {
            // Found on this object or one of its children; ChangeState binds every state to it, so
            // it must be present before the first state change.
            _behaviour = GetComponentInChildren<AIHumanBehaviour>();

            // OnDestroy removes both of the subscriptions made here.
            GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
            GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartArriveToVP, this);
        }

        void OnDestroy()
        {
            GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartArriveToVP, this);
        }

        public void OnPlayerStartArriveToVP()
        {
            if (_behaviour.IsAlive && !CheckTypeOfCurrentState(typeof(AIHumanState_Park)) && _behaviour.Ally)
            {
                _behaviour.OnPark();
            }
        }

        public void OnChangeBlocking()
        {
            // Only humans whose blocking is the previous one react, or all humans when there is no
            // previous blocking.
            if (_behaviour.IsAlive && !CheckTypeOfCurrentState(typeof(AIHumanState_Park)) && (_behaviour.ParentBlocking == LevelRoot.PrevBlocking ||
                LevelRoot.PrevBlocking == null))
            {
                if (_behaviour.Ally)
                {
                    ChangeState(new AIHumanState_Idle());
                    return;
                }

                // VEHICLE_USER humans sitting in a vehicle keep their current state.
                if (IsVehicleSitters())
                    return;

                var needSurrender = _behaviour.Hivemind && _behaviour.Params.surrendererParameters.DoSurrendering;
                if (needSurrender)
                {
                    // Counts the hivemind's living humans whose current state is exactly a
                    // surrenderer. With a limit of 2, one such human lets this one surrender,
                    // while two send it to death.
                    var aliveSurrenderers = _behaviour.Hivemind.AllLivingHumans.FindAll((h) => h.StateMachine.CheckTypeOfCurrentState(typeof (AIHumanState_Surrenderer)));
                    needSurrender = (aliveSurrenderers.Count < _behaviour.Params.surrendererParameters.MaxAliveSurrenderingEnemiesToStartSurrenderer);
                }

                if (needSurrender)
                {
                    ChangeState(new AIHumanState_Surrenderer());
                }
                else
                {
                    _behaviour.RemoveHealth();
                    // Health is removed before the death state enters, and the death pose is taken
                    // from the state being left.
                    ChangeState(new AIHumanState_Death(new HitDescriptor(), false, _state.CurrentDeathPose));
                }
            }
        }

        internal bool CheckTypeOfCurrentState(Type checkType)
        {
            // This is an exact type match, so a subclass of checkType does not count.
            return _state.GetType() == checkType;
        }

        public bool IsValidAITarget
        {
            get
            {
                return _state == null ? false : _state.IsValidAITarget;
            }
        }

        public bool IsStanding
        {
            get
            {
                if (_state == null)
                    return false;

                // A freshly spawned human is never reported as standing, whatever its pose.
                if (_state is AIHumanState_JustSpawned)
                    return false;

                return (_state.CurrentDeathPose == AIHuman_DeathPoseType.PoseStanding || _state.CurrentDeathPose == AIHuman_DeathPoseType.PoseSitShoot);
            }
        }
        
        internal void ChangeState(IAIHumanState new_state)
        {
            if (_state != null)
            {
                _state.Exit();
            }
            // Stops every coroutine on this component, so nothing started before the switch keeps
            // running into the new state.
            StopAllCoroutines();

            _state = new_state;
            // Init must come before Enter, because states reach the behaviour through Beh.
            _state.Init(_behaviour);

            _state.Enter();
        }

        void Update()
        {
            if (_state != null)
            {
                _state.Tick();
            }
        }

        void OnHit(HitDescriptor hitDescr)
        {
            if (_state != null)
            {
                _state.OnHit(hitDescr);
            }
        }

        public bool IsVehicleSitters()
        {
            return _state.IsVehicleSitters();
        }

        public string DebugLabel()
        {
            if (_state == null)
                return "StateNull";

            string strState = _state.ToString();
            // Cuts everything up to and including "State" plus the next character, so a type
            // ending in AIHumanState_Park becomes Park.
            strState = strState.Remove(0, strState.LastIndexOf("State") + 6);
            return strState + _state.DebugString();
        }
    }
}
