/*
 * Keeps a non-ally character in a repeating afraid animation for a set time, after a random start
 * delay of up to one second. Each time an animation ends, its play time is subtracted from the
 * remaining duration, and the animation is replayed until the duration runs out. Then GoToFight
 * picks a combat state. Any hit ends the fear at once.
 */
namespace Normandy.AIHuman
{
    using UnityEngine;

    /// <summary>
    /// AIHumanState_Afraid
    /// </summary>
    internal class AIHumanState_Afraid : AIHumanState_Base
    {
        /// <summary>
        /// AIHumanState_Afraid(float)
        /// </summary>
        /// <param name="duration">float duration</param>
        public AIHumanState_Afraid(float duration)
        {
            _duration = duration;
        }

        /// <summary>
        /// Enter()
        /// </summary>
        public override void Enter()
        {
            // Delay between 0 and 1 s before the first afraid animation, so characters that enter
            // this state together do not start in sync.
            _startAfraidDelay = UnityEngine.Random.Range(0.0f, 1.0f);
        }

        /// <summary>
        /// Exit()
        /// </summary>
        public override void Exit()
        {
            // A negative value means there is no pending start delay.
            _startAfraidDelay = -1.0f;
        }

        /// <summary>
        /// Tick()
        /// </summary>
        public override void Tick()
        {
            if (_startAfraidDelay >= 0.0f)
            {
                _startAfraidDelay -= UnityEngine.Time.deltaTime;
                if (_startAfraidDelay < 0.0f)
                {
                    this.DoAfraid();
                }
            }

            // Set by the DoAfraid end callback. Example: with a duration of 5 s and a 2 s
            // animation, 3 s remain and it replays; then 1 s remains and it replays; then −1 s,
            // and the character goes to fight.
            if (_finishAfraidAnim)
            {
                var animationDuration = UnityEngine.Time.time - _animStartTime;
                _duration -= animationDuration;
                if (_duration > 0.0f)
                {
                    this.DoAfraid();
                }
                else
                {
                    // Passing this state's own type stops GoToFight from choosing Afraid again.
                    GoToFight(GetType());
                }
            }
            else
            {
                // Until an animation finishes, including during the start delay, the model keeps
                // looking at the player.
                this.Beh.Model.LookAt(SingletonMonoBehaviour<PlayerRoot>.Instance.transform.position, 0.5f);
            }
        }

        /// <summary>
        /// DebugString()
        /// </summary>
        /// <returns>DebugString(), the current object status as a string.</returns>
        public override string DebugString()
        {
            return "\nStateAfraid";
        }

        /// <summary>
        /// OnHit(HitDescriptor)
        /// </summary>
        /// <param name="hitDescriptor"> HitDescriptor hitDescriptor</param>
        public override void OnHit(HitDescriptor hitDescriptor)
        {
            base.OnHit(hitDescriptor);
            // Once the base class has applied the hit, fear ends; GoToFight does nothing if that
            // hit killed the character.
            this.GoToFight(GetType());
        }

        /// <summary>
        /// DoAfraid()
        /// </summary>
        private void DoAfraid()
        {
            _animStartTime = Time.time;
            _finishAfraidAnim = false;
            this.Beh.Model.DoAfraid(
                delegate
                {
                    _finishAfraidAnim = true;
                });
        }

        /// <summary>
        /// _finishAfraidAnim
        /// </summary>
        bool _finishAfraidAnim;

        /// <summary>
        /// _duration
        /// </summary>
        float _duration;

        /// <summary>
        /// _animStartTime
        /// </summary>
        float _animStartTime;

        /// <summary>
        /// _startAfraidDelay
        /// </summary>
        float _startAfraidDelay = -1.0f;
    }
}
