using System;
using System.Collections.Generic;
using UnityEngine;

// Test helper: the host's part for the mission tests (GameHost: a mission scene is the level prefab that
// Assets/Resources/Scenes holds under its name) and the steps of a mission: its start, the taps up to its fight, the
// kills.
public class MissionGame : GameHost
{
    public static MissionData Mission(string name)
    {
        return Singleton<MissionsHelper>.Instance.GetMissionDataByName(name, string.Empty);
    }

    // Taps through what stands between the start of a mission and its fight: the region's story, the loading
    // screen's "touch to continue", the mission's dialogs.
    public static void TapUntilFighting(int maxFrames)
    {
        Until(delegate
        {
            if (LevelRoot.IsGameplayStarted) return true;
            foreach (StorylineWindow window in UnityEngine.Object.FindObjectsOfType<StorylineWindow>())
                window.onClick();
            LoadingWindow loading = UnityEngine.Object.FindObjectOfType<LoadingWindow>();
            if (loading != null)
            {
                Transform block = loading.transform.Find("ProgressCenter/InputBlock");
                if (block != null) UICamera.Tap(block.gameObject);
            }
            return false;
        }, maxFrames);
    }

    public static List<AIBehaviour> LivingEnemies()
    {
        return new List<AIBehaviour>(UnityEngine.Object.FindObjectsOfType<AIBehaviour>()).FindAll(e => !e.Ally && e.IsAlive && e.Activated);
    }

    // The player shoots an enemy dead.
    public static void Kill(AIBehaviour enemy)
    {
        HitDescriptor hit = new HitDescriptor
        {
            damage = 10000f,
            projectileOwner = WeaponOwner.Player,
            weaponType = WeaponType.RIFLE,
            position = enemy.transform.position,
            sourcePosition = PlayerRoot.Position
        };
        enemy.SendMessage("OnHit", hit);
    }

    // Kills the enemies as they come until none is left to come (at most the given number of frames).
    public static void KillEnemies(int count, int maxFrames)
    {
        int killed = 0;
        Until(delegate
        {
            foreach (AIBehaviour enemy in LivingEnemies())
            {
                if (killed >= count) break;
                Kill(enemy);
                killed++;
            }
            return killed >= count;
        }, maxFrames);
    }
}
