/*
 * Runs a grenade throw in two animation phases. In the start phase a newly created grenade is held
 * on a hand dummy; at the release it is fired toward the point under the screen centre and the end
 * phase plays. The start-phase callback sets _endStartThrowGrenade, which makes Tick call
 * DoThrowGrenade. The end-phase callback then sets _finished, and Tick returns to idle. In cover,
 * the model's look follows a fraction of the animation rather than the aim, and Exit destroys the
 * grenade if it was never thrown.
 */
using System.Linq;
using UnityEngine;

namespace Normandy.Player
{
    class State_GRENADE_THROW : PlayerState_ShootingCommon
    {
        /// <summary>
        /// Set by the end-phase animation callback.
        /// </summary>
        bool _finished;
        Grenade _grenade;
        Transform _grenadeBindTranform;
        /// <summary>
        /// Set when DoThrowGrenade has run, whether or not a grenade was launched; Exit destroys
        /// the grenade only while this is false.
        /// </summary>
        bool _hasThrown;
        /// <summary>
        /// One-shot signal from the start-phase callback that tells Tick to perform the throw.
        /// </summary>
        bool _endStartThrowGrenade;

        public State_GRENADE_THROW()
        {

        }

        public override void Enter()
        {
            _finished = false;
            _hasThrown = false;
            _endStartThrowGrenade = false;

            Beh.FriendlyFire = false;

            _grenade = MainSingleton.ProjectileFactory.CreateGrenade();
            // Physics stays off so the grenade follows the hand dummy until Fire is called.
            _grenade.EnablePhysics(false);

            VantagePoint.CoverTypeEnum coverType = (Pose == EPose.COVER) ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone;

            // Standing-right cover uses the left-hand dummy; every other cover type and every
            // non-cover pose uses the right hand.
            if (coverType == VantagePoint.CoverTypeEnum.CoverStandingRight)
            {
                _grenadeBindTranform = Beh.PlayerAnimatedModel.GrenadeLeftBindDummy;
            }
            else
            {
                _grenadeBindTranform = Beh.PlayerAnimatedModel.GrenadeRightBindDummy;
            }

            _grenade.BindTo(_grenadeBindTranform);

            Beh.PlayerAnimatedModel.DoStartThrowGrenade(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, delegate()
                {
                    _endStartThrowGrenade = true;
                }, coverType);

            GameMessenger.Send(GameMessenger.Messages.PlayerStartThrowGrenade);
            GameStatistic.AddValue("tut_grenade_throw", 1);
            AchievementsManager.UseGrenade();
        }

        public override void Tick()
        {
            bool isLevelFinishedNow = CommonCheck_LevelFinished();
            if (isLevelFinishedNow == false) ProcessAimingWithTouch();

            if (Pose == EPose.COVER)
            {
                float startGranadeAnimationPart = Beh.PlayerAnimatedModel.GetStartThrowGrenadeAnimationPart(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType);
                float endGranadeAnimationPart = Beh.PlayerAnimatedModel.GetEndThrowGrenadeAnimationPart(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, Beh.CurrentVP.CoverType);

                float normalizedTime;

                // The look fraction depends on the phase: 0 once finished, half the start part
                // before release, and 0.5 minus half the end part after. For example, parts of 0.4
                // and 0.2 give 0.2 and then 0.4.
                if (_finished)
                {
                    normalizedTime = 0;
                }
                else if (!_hasThrown && !_endStartThrowGrenade)
                {
                    normalizedTime = startGranadeAnimationPart / 2;
                }
                else
                {
                    normalizedTime = 0.5f - endGranadeAnimationPart / 2;
                }

                UpdateModelLookByPart(normalizedTime);
            }
            else
            {
                UpdateModelLookByAiming();
            }

            if (CommonCheck_Cover()) return; // changining from one cover state to another is allowed when waiting for grenade throw animation to finish

            if (_finished)
            {
                ChangeStateToIdle(Pose);
            }

            if (isLevelFinishedNow)
            {
                DoPreLevelFinished();
                return;
            }

            if (CommonCheck_Death()) return;
            if (CommonCheck_Move()) return;
            if (CommonCheck_Cover()) return;

            // The flag is cleared first, so each start-phase callback leads to only one throw.
            if (_endStartThrowGrenade)
            {
                _endStartThrowGrenade = false;
                DoThrowGrenade();
            }
        }

        public override void Exit()
        {
            PopScope();
            Beh.PlayerAnimatedModel.CancelDelegate();
            if (!_hasThrown)
            {
                _grenade.BindTo(null);
                _grenade.Kill();
            }

            GameMessenger.Send(GameMessenger.Messages.PlayerEndThrowGrenade);
        }

        void DoThrowGrenade()
        {
            // The throw happens only while the grenade exists and is still attached to a parent;
            // _hasThrown is set in either case.
            if (_grenade && _grenade.transform.parent)
            {
                float maxDistance = 15.0f;
                Vector3 grenadeDirection = CameraRoot.ScreenCenterRay.direction;

                Vector3 grenadeLandPoint;

                Ray ray = CameraRoot.ScreenCenterRay;
                // Targets the closest hit along the screen-centre ray or, when no hit is found, a
                // point 15 units along the ray.
                RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
                RaycastHit rayHit;
                if (Utils.ClosestRayCastHit(ray.origin, hits, false, out rayHit, 4.0f))
                {
                    grenadeLandPoint = rayHit.point;
                }
                else
                {
                    grenadeLandPoint = ray.origin + ray.direction * maxDistance;
                }

                // The direction is measured from the hand dummy, so EndPosition below equals the
                // chosen landing point.
                grenadeDirection = grenadeLandPoint - _grenadeBindTranform.position;

                PlayerGrenadeData grenadeData = Utils.FindPlayerGrenadeData();
                SerializableProjectileLaunchParameters launchParams = new SerializableProjectileLaunchParameters();
                launchParams.StartPosition = _grenadeBindTranform.position;
                launchParams.EndPosition = _grenadeBindTranform.position + grenadeDirection;
                // The first damage and range pair comes from the general grenade values, and the
                // second pair from the tank values.
                launchParams.Damage1 = grenadeData.Damage;
                launchParams.Damage2 = grenadeData.TankDamage;
                launchParams.Range1 = grenadeData.DamageRadius;
                launchParams.Range2 = grenadeData.TankDamageRadius;
                launchParams.Owner = WeaponOwner.Player;
                launchParams.PowerExplosion = 30000.0f;
                launchParams.WeaponType = WeaponType.GRENADE;
                _grenade.Fire(launchParams);

                VantagePoint.CoverTypeEnum coverType = (Pose == EPose.COVER) ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone;

                Beh.PlayerAnimatedModel.DoEndThrowGrenade(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, delegate()
                    {
                        _finished = true;
                    }, coverType);

				// The grenade count, analytics, statistics and voice line are applied only when a
				// grenade was actually fired.
				MainSingleton.PlayerData.GrenadesAmount--;
                GameAnalytics.ConsumableUsed("grenade");
                GameStatistic.AddValue("grenade_used_amount", 1);
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PLAYER_THROW_GRENADE_VOICE);
            }
            _hasThrown = true;
        }

        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }
    }
}
