/*
 * Runs the player's weapon reload as a chain of animation phases. Enter picks a routine by the
 * weapon's reload type. The default plays one Main phase over the whole reload time; the other
 * routines start a Start phase and queue the Main and End phases. The bazooka routines also
 * schedule two timed actions that attach and later remove a projectile model on the weapon. Each
 * phase's completion callback sets _reloadPhaseFinished, which lets Tick start the next queued
 * phase. The End phase, or the single default phase, sets _reloadSequenceFinished, after which
 * Tick leaves for IDLE or DISTORT, and Exit cleans up and reports the outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Normandy.Player
{
    class State_RELOAD : PlayerState_ShootingCommon
    {
        /// <summary>
        /// Set by the last phase's callback; Tick switches state once it is true and Exit reports
        /// it.
        /// </summary>
        bool _reloadSequenceFinished;
        /// <summary>
        /// Set only by the SC bazooka routine when the embedded projectile is shown again, so Exit
        /// can report true even if the state is left before the End phase finishes.
        /// </summary>
        bool _canBeReloadSequenceFinished;
        /// <summary>
        /// Handshake between animation callbacks and Tick: a callback sets it when its phase ends,
        /// and Tick clears it and starts the next queued phase.
        /// </summary>
        bool _reloadPhaseFinished;

        /// <summary>
        /// Pending phases in play order; each entry calls DoReload when dequeued, so the weapon
        /// values it reads are the ones current at that moment.
        /// </summary>
        Queue<Action> _reloadingQueue = new Queue<Action>();

        /// <summary>
        /// Keyed by absolute time since level load; Tick runs an action once that time has passed.
        /// Dictionary.Add throws if the key already exists.
        /// </summary>
        Dictionary<float, Action> _timeEvents = new Dictionary<float, Action>();

        /// <summary>
        /// Projectile model shown during a bazooka reload; Exit or the second timed action destroys
        /// it.
        /// </summary>
        GameObject _projectileDummy;

        public State_RELOAD() { }

        public override void Enter()
        {
            _reloadSequenceFinished = false;
            _reloadPhaseFinished = false;
            _canBeReloadSequenceFinished = false;

            // Matched by PopScope in Exit; it changes nothing unless the pose is SCOPE.
            PushScope();

            Beh.FriendlyFire = false;

            switch (PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType)
            {
                case ReloadingType.BAZOOKA_HC:
                    BazookaReloadingHC();
                    break;
                case ReloadingType.BAZOOKA_SC:
                    BazookaReloadingSC();
                    break;
                case ReloadingType.RIFLE_SC:
                    RifleReloadingSC();
                    break;
                default:
                    // Single phase over the whole ReloadTime; its callback ends the sequence
                    // directly and nothing is queued.
                    Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Main, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, () => _reloadSequenceFinished = true, CoverTypeForCurrentPose, PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime, ReloadingType.SIMPLE);
                    break;
            }

            GameMessenger.Send(GameMessenger.Messages.PlayerStartReloadWeapon);
        }

        public override void Tick()
        {
            bool inDemoState = CommonCheck_LevelFinished();

            if (!inDemoState)
            {
                ProcessAimingWithTouch();
            }

            if (Pose == EPose.COVER)
            {
                UpdateModelLookByVP();
            }
            else
            {
                UpdateModelLookByAiming();
            }
            
            // Clearing the flag before invoking means the phase just started must set it again
            // through its own callback before the next one runs, so phases play one at a time.
            if (_reloadPhaseFinished && _reloadingQueue.Count > 0)
            {
                _reloadPhaseFinished = false;

                _reloadingQueue.Dequeue().Invoke();
            }

            // At most one due action runs per Tick: removing an entry invalidates the enumerator,
            // so the loop stops right after Remove.
            foreach (KeyValuePair<float, Action> timeEvent in _timeEvents)
            {
                if (timeEvent.Key <= Time.timeSinceLevelLoad)
                {
                    if (timeEvent.Value != null)
                    {
                        timeEvent.Value();
                    }

                    _timeEvents.Remove(timeEvent.Key);

                    break;
                }
            }

            // Animation and timed actions still advance when the level has finished; only the
            // state checks below are skipped.
            if (inDemoState)
            {
                DoPreLevelFinished();

                return;
            }

            // Death, movement and cover changes can leave the state before the reload ends; Exit
            // then reports true only if a completion flag is already set.
            if (CommonCheck_Death())
            {
                return;
            }

            if (CommonCheck_Move())
            {
                return;
            }

            if (CommonCheck_Cover())
            {
                return;
            }

            if (_reloadSequenceFinished)
            {
                // Automatic weapons, the cover pose, and weapons without a distort step go
                // straight to IDLE; the others pass through DISTORT first.
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsAutomatic ||
                    Pose == EPose.COVER ||
                    !PlayerWeaponRoot.CurrentWeaponBehaviour.HasDistort)
                {
                    ChangeStateToIdle(Pose);
                }
                else
                {
                    Beh.ChangeState<State_DISTORT>(Pose);
                }

                return;
            }
        }

        public override void Exit()
        {
            // Removes the projectile model if Exit comes before the second timed action has
            // destroyed it.
            if (_projectileDummy)
            {
                UnityEngine.Object.Destroy(_projectileDummy.gameObject);
                _projectileDummy = null;
            }

            PopScope();

            GameMessenger.Send(GameMessenger.Messages.PlayerCompleteReloadWeapon, _reloadSequenceFinished || _canBeReloadSequenceFinished);
        }

        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }

        private void BazookaReloadingHC()
        {
            // Weights split ReloadTime between phases. The Main share is dropped, and Start and
            // End are rescaled to fill the whole time. Example: 0.2, 0.5, 0.3 become 0.4, 0, 0.6,
            // so a 2 s reload runs a 0.8 s Start and a 1.2 s End. If both shares are zero, they
            // stay unscaled.
            float[] wghts = Beh._theModel.GetReloadingSequenceWeights(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, CoverTypeForCurrentPose, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            wghts[1] = 0f;

            float invtot = wghts[0] + wghts[2];

            if (invtot > 0f)
            {
                wghts[0] /= invtot;
                wghts[2] /= invtot;
            }

            Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Start,
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                () => _reloadPhaseFinished = true,
                CoverTypeForCurrentPose,
                PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[0],
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            // Started from Tick when the Start phase reports done; its callback ends the whole
            // sequence.
            _reloadingQueue.Enqueue(() =>
            {
                Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.End,
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                    () =>
                    {
                        _reloadPhaseFinished = true;
                        _reloadSequenceFinished = true;
                    },
                    CoverTypeForCurrentPose,
                    PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[2],
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);
            });

            // With the example above, the model is attached 0.24 s in (30% of Start) and removed
            // 0.92 s in (Start plus 10% of End).
            float proj_hide_delay = PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[0] * 0.3f;
            float proj_show_delay = PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[0] + PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[2] * 0.1f;

            _timeEvents.Add(Time.timeSinceLevelLoad + proj_hide_delay,
                new Action(() =>
                {
                    Vector3 pos = Vector3.zero;
                    Quaternion rot = Quaternion.identity;

                    // An embedded projectile is cloned from a named child in the player hierarchy.
                    // Otherwise the projectile prefab is loaded and made inert by disabling its
                    // scripts and colliders.
                    if (!String.IsNullOrEmpty(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile))
                    {
                        GameObject prefab = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile);

                        if (prefab)
                        {
                            _projectileDummy = GameObject.Instantiate(prefab) as GameObject;
                            _projectileDummy.SetActive(true);
                        }
                    }
                    else
                    {
                        GameObject prefab = ResourcesManager.Load<GameObject>(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ProjectileModelPath);

                        if (prefab)
                        {
                            _projectileDummy = GameObject.Instantiate(prefab) as GameObject;

                            foreach (MonoBehaviour mono in _projectileDummy.GetComponents<MonoBehaviour>())
                            {
                                mono.enabled = false;
                            }

                            foreach (Collider col in _projectileDummy.GetComponents<Collider>())
                            {
                                col.enabled = false;
                            }

                            // Clears the children under the first object carrying a MeshRenderer,
                            // keeping that mesh; the model is then turned 90 degrees about X.
                            GameObject lmr = Util.FindChildWithComponent<MeshRenderer>(_projectileDummy);
                            Util.DestroyChildsNow(lmr.transform);

                            rot = Quaternion.Euler(90f, 0f, 0f);
                        }
                    }

                    if (_projectileDummy)
                    {
                        // Parents the model under the grenade mount with zero local position.
                        GameObject w = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance.gameObject, "Dummy_baz_grenade");

                        Util.AddChild(w.transform, _projectileDummy.transform);
                        _projectileDummy.transform.localPosition = pos;
                        _projectileDummy.transform.localRotation = rot;
                    }
                }));

            _timeEvents.Add(Time.timeSinceLevelLoad + proj_show_delay,
                new Action(() =>
                {
                    if (_projectileDummy)
                    {
                        UnityEngine.Object.Destroy(_projectileDummy.gameObject);
                        _projectileDummy = null;
                    }

                    // Shows the embedded child itself again once the copy is gone.
                    if (!String.IsNullOrEmpty(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile))
                    {
                        GameObject prefab = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile);

                        if (prefab)
                        {
                            prefab.SetActive(true);
                        }
                    }
                }));
        }

        private void BazookaReloadingSC()
        {
            // Here the model returns phase lengths used directly as durations, not weights. Start
            // and End keep their lengths, and the rest of ReloadTime is filled with whole Main
            // cycles stretched to fit. Example: ReloadTime 3 with lengths 0.5, 0.6, 0.4 leaves
            // 2.1, which fits 3 cycles (2.1/0.6 = 3.5, truncated) of 0.7 each.
            float[] wghts = Beh._theModel.GetReloadingSequenceLengths(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, CoverTypeForCurrentPose, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            float total_main_cycle = PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime - wghts[0] - wghts[2];
            int count_main_cycle = (int)(total_main_cycle / wghts[1]);
            // At least one Main cycle runs, even when the remainder is shorter than one cycle.
            count_main_cycle = count_main_cycle < 1 ? 1 : count_main_cycle;
            float main_cycle_duration = total_main_cycle / count_main_cycle;

            Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Start,
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                () => _reloadPhaseFinished = true,
                CoverTypeForCurrentPose,
                wghts[0],
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            // Each cycle is a separate queue entry, so Tick starts them one after another.
            for (int i = 0; i < count_main_cycle; ++i)
            {
                _reloadingQueue.Enqueue(() =>
                {
                    Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Main,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                        () => _reloadPhaseFinished = true,
                        CoverTypeForCurrentPose,
                        main_cycle_duration,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);
                });
            }

            _reloadingQueue.Enqueue(() =>
            {
                Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.End,
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                    () =>
                    {
                        _reloadPhaseFinished = true;
                        _reloadSequenceFinished = true;
                    },
                    CoverTypeForCurrentPose,
                    wghts[2],
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);
            });

            // With the example above, the model appears 0.15 in and is removed at 0.5 + 2.1 + 0.04
            // = 2.64.
            float proj_hide_delay = wghts[0] * 0.3f;
            float proj_show_delay = wghts[0] + total_main_cycle + wghts[2] * 0.1f ;

            _timeEvents.Add(Time.timeSinceLevelLoad + proj_hide_delay,
                new Action(() =>
                {
                    Vector3 pos = Vector3.zero;
                    Quaternion rot = Quaternion.identity;

                    if (!String.IsNullOrEmpty(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile))
                    {
                        GameObject prefab = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile);

                        if (prefab)
                        {
                            _projectileDummy = GameObject.Instantiate(prefab) as GameObject;
                            _projectileDummy.SetActive(true);
                        }
                    }
                    else
                    {
                        GameObject prefab = ResourcesManager.Load<GameObject>(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ProjectileModelPath);

                        if (prefab)
                        {
                            _projectileDummy = GameObject.Instantiate(prefab) as GameObject;

                            foreach (MonoBehaviour mono in _projectileDummy.GetComponents<MonoBehaviour>())
                            {
                                mono.enabled = false;
                            }

                            foreach (Collider col in _projectileDummy.GetComponents<Collider>())
                            {
                                col.enabled = false;
                            }

                            // Unlike the HC routine, this removes every child of the loaded
                            // model's root.
                            Util.DestroyChildsNow(_projectileDummy.transform);

                            rot = Quaternion.Euler(90f, 0f, 0f);
                        }
                    }

                    if (_projectileDummy)
                    {
                        GameObject w = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance.gameObject, "Dummy_baz_grenade");

                        Util.AddChild(w.transform, _projectileDummy.transform);
                        _projectileDummy.transform.localPosition = pos;
                        _projectileDummy.transform.localRotation = rot;
                    }
                }));

            _timeEvents.Add(Time.timeSinceLevelLoad + proj_show_delay,
                new Action(() =>
                {
                    if (_projectileDummy)
                    {
                        UnityEngine.Object.Destroy(_projectileDummy.gameObject);
                        _projectileDummy = null;
                    }

                    if (!String.IsNullOrEmpty(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile))
                    {
                        GameObject prefab = Util.FindChildInHierarchy(SingletonMonoBehaviour<PlayerRoot>.Instance, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.EmbeddedProjectile);

                        if (prefab)
                        {
                            prefab.SetActive(true);
                        }

                        // Set only on the embedded path, so from this point Exit reports true even
                        // if the End phase is interrupted.
                        _canBeReloadSequenceFinished = true;
                    }
                }));
        }

        private void RifleReloadingSC()
        {
            // Weights scale ReloadTime per phase without renormalizing, and Main runs once per
            // missing round.
            float[] wghts = Beh._theModel.GetReloadingSequenceWeights(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, CoverTypeForCurrentPose, PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Start,
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                () => _reloadPhaseFinished = true,
                CoverTypeForCurrentPose,
                PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[0],
                PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);

            
            // The loop counts ClipSize minus BulletsInClip. With clip size 5 and 2 loaded, three
            // Main phases are queued and the reload takes ReloadTime times (w0 + 3*w1 + w2). A
            // full clip queues none, so End follows Start.
            for (int i = 0; i < PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.WeaponClip.ClipSize - PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.WeaponClip.BulletsInClip; ++i)
            {
                _reloadingQueue.Enqueue(() =>
                {
                    // Each round is reported, and its insert sound played, when its phase starts,
                    // before the animation.
                    GameMessenger.Send(GameMessenger.Messages.PlayerBulletCompleteReloadWeapon);

                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_RIFLE_BULLET_INSERT, this.Beh.transform.position);
                    
                    Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.Main,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                        () => _reloadPhaseFinished = true,
                        CoverTypeForCurrentPose,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[1],
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);
                });
            }

            // Final phase; its callback ends the sequence.
            _reloadingQueue.Enqueue(() =>
            {
                Beh._theModel.DoReload(PlayerAnimatedModel.ReloadingPhase.End,
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                    () =>
                    {
                        _reloadPhaseFinished = true;
                        _reloadSequenceFinished = true;
                    },
                    CoverTypeForCurrentPose,
                    PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime * wghts[2],
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadType);
            });
        }
    }
}
