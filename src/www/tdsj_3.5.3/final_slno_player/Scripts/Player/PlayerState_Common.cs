/*
 * Shared player-state logic for scope and camera bookkeeping and for reacting to incoming hits.
 * Derived states push the scope or camera binding on entry and pop it on exit. The flag makes
 * scope restoration undo only what was actually changed. OnHit filters a hit by owner, vantage
 * point, pose and immortality, applies damage, and then picks a screen effect, sound, death
 * statistic and pain indicator from the damage, the weapon and whether the player survived.
 */
using UnityEngine;

namespace Normandy.Player
{
    abstract class PlayerState_Common : PlayerState
    {
        /// <summary>
        /// Set only when PushScope actually turned the scope off, so PopScope re-enables it just in
        /// that case and repeated pushes don't stack.
        /// </summary>
        bool _pushedScope;
        CameraBinding _pushedCameraBind;

        protected PlayerState_Common()
        {
        }

        protected void PushScope()
        {
            if (_pushedScope)
            {
                return;
            }

            if (Pose == EPose.SCOPE)
            {
                _pushedScope = true;
                Beh.EnableScope(false);
            }
        }

        protected void PopScope()
        {
            if (!_pushedScope)
            {
                return;
            }

            _pushedScope = false;
            Beh.EnableScope(true);
        }

        protected void PushCameraBind()
        {
            // Captures the shared last binding at push time; PopCameraBind rebinds whatever was
            // captured.
            _pushedCameraBind = PlayerBehaviour_Main._lastCameraBinding;
        }

        protected void PopCameraBind()
        {
            Beh.BindCamera(_pushedCameraBind);
        }

        protected VantagePoint.CoverTypeEnum CoverTypeForCurrentPose
        {
            get
            {
                if (Pose == EPose.COVER && Beh.CurrentVP != null)
                {
                    return Beh.CurrentVP.CoverType;
                }

                return VantagePoint.CoverTypeEnum.CoverNone;
            }
        }

        public override void OnHit(HitDescriptor hitDescriptor)
        {
            // Player and ally projectiles never hurt the player; everything below applies only to
            // other owners.
            if (hitDescriptor.projectileOwner != WeaponOwner.Player && hitDescriptor.projectileOwner != WeaponOwner.Ally)
            {
                // A hit tagged for a specific vantage point is dropped when the player stands at a
                // different one.
                if (hitDescriptor.PlayerVP != null && PlayerRoot.CurrentVP != hitDescriptor.PlayerVP)
                {
                    return;
                }

                // In cover, or when damage is blocked, only grenades get through.
                if (Pose == EPose.COVER || !PlayerCanBeDamaged)
                {
                    if (hitDescriptor.weaponType != WeaponType.GRENADE)
                    {
                        return;
                    }
                }

                if (SingletonMonoBehaviour<PlayerRoot>.Instance.PlayerImmortal || WinLoseConditionChecker.IsLevelFinished)
                {
                    return;
                }

                PlayerRoot.DoDamage(hitDescriptor);

                if (PlayerRoot.IsAlive)
                {
                    // Above the threshold the hit triggers the contusion effect, with sound and
                    // low-pass only for explosions; weaker hits may show the hit blur instead.
                    if (hitDescriptor.damage > PlayerHelper.Config.ContusionDamageThreshold)
                    {
                        CameraRoot.EnableCustomSpecialEffect(typeof(ContusionPostEffect));

                        if (hitDescriptor.explosion)
                        {
                            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PLAYER_CONTUSION);
                            MainSingleton.SoundManager.StartLowPass();
                        }
                    }
                    else
                    {
                        bool need_blur = (hitDescriptor.weaponType == WeaponType.AIHUMAN_RIFLE) || (hitDescriptor.weaponType == WeaponType.AIHUMAN_MACHINE_GUN);
                        bool behind_wall_grenade = hitDescriptor.explosion && hitDescriptor.projectileOwner == WeaponOwner.EnemyHuman;

                        if (need_blur || behind_wall_grenade)
                        {
                            // Blur, and the hit sound for rifle and machine-gun hits only, require
                            // damage above 1.
                            if (hitDescriptor.damage > 1f)
                            {
                                CameraRoot.EnableCustomSpecialEffect(typeof(HitBlurPostEffect));

                                if (need_blur)
                                {
                                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PLAYER_HIT);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A death cause is logged for tank, plane and enemy-human kills; other owners
                    // log nothing.
                    switch (hitDescriptor.projectileOwner)
                    {
                        case WeaponOwner.EnemyTank:
                            GameStatistic.SetValue("player_dead", "dead_from_tank");
                            break;

                        case WeaponOwner.EnemyAirPlane:
                            GameStatistic.SetValue("player_dead", "dead_from_enemy_air_plane");
                            break;

                        case WeaponOwner.EnemyHuman:
                            if (!hitDescriptor.explosion)
                            {
                                GameStatistic.SetValue("player_dead", "dead_from_enemy_bullet");
                            }
                            else
                            {
                                GameStatistic.SetValue("player_dead", "dead_from_enemy_grenade");
                            }
                            break;
                    }
                }

                // Runs whether or not the player survived: non-explosive hits, and any enemy-human
                // hit, above 1 damage show the pain indicator toward the source.
                if ((!hitDescriptor.explosion || hitDescriptor.projectileOwner == WeaponOwner.EnemyHuman) && hitDescriptor.damage > 1f)
                {
                    HUD_Common.ShowPainIndicator(hitDescriptor.sourcePosition);
                }
            }
        }

        public override bool IsPlayerAvoidingFight
        {
            get { return Pose == EPose.COVER; }
        }

        public void ChangeStateToIdle(EPose Pose)
        {
            Beh.ChangeState<State_IDLE>(Pose);
        }
    }
}
