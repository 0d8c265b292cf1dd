namespace Normandy.Player
{
    /// <summary>
    /// A state of the player's behaviour (idle, shooting, reloading, moving between vantage points...): entered with
    /// a pose and a parameter, ticked every frame while current, exited when the behaviour changes state.
    /// </summary>
    abstract class PlayerState
    {
        public PlayerBehaviour_MainFlow Beh { get; private set; }

        public EPose Pose { get; private set; }

        public object Param { get; private set; }

        internal void Setup(PlayerBehaviour_MainFlow beh, EPose pose, object param)
        {
            Beh = beh;
            Pose = pose;
            Param = param;
        }

        public abstract void Enter();

        public abstract void Tick();

        public abstract void Exit();

        public virtual void OnHit(HitDescriptor hitDescriptor)
        {
        }

        // the player keeps out of the fight (in cover, at a stationary gun's rest...)
        public virtual bool IsPlayerAvoidingFight
        {
            get { return false; }
        }

        public abstract bool ReadyToChanngeCover { get; }

        // enemies' hits count while a blocking's fight is on
        protected bool PlayerCanBeDamaged
        {
            get { return Beh.IsBlockingWork; }
        }
    }
}
