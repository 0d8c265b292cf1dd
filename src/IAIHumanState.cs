/*
 * Declares the pose enums and the abstract contract for AI human states. The state machine binds a
 * behaviour through Init, then calls Enter, Tick each frame, OnHit on hits and Exit when the state
 * is replaced. It also asks the state about targeting, seating, poses and a debug string.
 */
using UnityEngine;

namespace Normandy.AIHuman
{
    enum AIHuman_DeathPoseType
    {
        NoPose,
        PoseSitShoot,
        PoseSit,
        PoseStanding
    }

    enum AIHuman_ImpactPoseType
    {
        Back,
        Chest,
        Front,
        None
    }

    abstract class IAIHumanState
    {
        AIHumanBehaviour _behaviour;

        protected AIHumanBehaviour Beh
        {
            get { return _behaviour; }
        }

        public void Init(AIHumanBehaviour beh)
        {
            // Beh stays null until this runs.
            _behaviour = beh;
        }

        public abstract void Enter();
        public abstract void Tick();
        public abstract void Exit();
        public abstract void OnHit(HitDescriptor hitDescr);

        public abstract bool IsValidAITarget { get; }
        public abstract bool IsVehicleSitters();
        public abstract AIHuman_DeathPoseType CurrentDeathPose { get; }
        public abstract AIHuman_ImpactPoseType CurrentImpactPose { get; }
        public abstract string DebugString();
    }
}
