/*
 * Resolves an explosion's area damage at its position and then removes it. Fire chooses target
 * layers, range and damage by who owns the shot and runs one or two ApplyDamage passes. Each pass
 * adjusts range through RecalculateLaunchParameters, gathers colliders in an overlap sphere,
 * delivers one shared HitDescriptor to all of them, and reports whether the blast touched water.
 * CanShowRocketCamera uses the same range adjustment and descriptor without delivering damage, to
 * find an enemy whose death by this blast would win the current blocking.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : Projectile
{
    public EffectsRoot.ExplosionType explosionType;

    /// <summary>
    /// Builds the layers the first pass of a player or ally blast can hit: three decoration layers,
    /// tagging, enemy, water and destructible objects.
    /// </summary>
    private static int CalculateLayerMask()
    {
        return 1 << LayerMask.NameToLayer("medium_decoration") | 
               1 << LayerMask.NameToLayer("medium_decoration_water_reflection") | 
               1 << LayerMask.NameToLayer("small_decoration_water_reflection") | 
               1 << Const.TaggingLayer | 
               1 << Const.EnemyLayer | 
               1 << Const.WaterLayer |
               1 << Const.DestructibleObjectLayer;
    }

    public void Fire(ProjectileLaunchParameters launchParameters)
    {
        bool inWater = false;

        // Player and ally blasts first hit the broad layer set with range and damage 1, then enemy
        // tanks alone with range and damage 2. Only the first pass decides whether the blast
        // counts as in water.
        if (launchParameters.Owner == WeaponOwner.Player || launchParameters.Owner == WeaponOwner.Ally)
        {
            var layerMask = CalculateLayerMask();
            inWater = ApplyDamage(launchParameters, launchParameters.GetRange1(), launchParameters.GetDamage1(), layerMask);

            layerMask = launchParameters.Owner == WeaponOwner.Player || launchParameters.Owner == WeaponOwner.Ally ? 1 << Const.EnemyTankLayer : 0;
            ApplyDamage(launchParameters, launchParameters.GetRange2(), launchParameters.GetDamage2(), layerMask);
        }
        else
        {
            var layerMask = 1 << Const.AllyLayer | 1 << Const.PlayerLayer;
            // Enemy blasts hit allies and the player. When the player is in cover or using a tank
            // weapon, the second range and damage pair replaces the first.
            if (PlayerRoot.IsInCover || PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TANK)
            {
                inWater = ApplyDamage(launchParameters, launchParameters.GetRange2(), launchParameters.GetDamage2(), layerMask);
            }
            else
            {
                inWater = ApplyDamage(launchParameters, launchParameters.GetRange1(), launchParameters.GetDamage1(), layerMask);
            }
        }

        // The effect is played at the blast position before Kill is called.
        EffectsRoot.PlayExplosion(explosionType, transform.position, inWater);
        Kill();
    }

    /// <summary>
    /// Position is zeroed and the blast centre goes into sourcePosition. Damage is scaled by the
    /// launch multiplier, so 80 with a multiplier of 1.5 gives 120.
    /// </summary>
    private static void FillHitDescription(Vector3 point, HitDescriptor hitDescriptor, ProjectileLaunchParameters launchParameters, float range, float damage, Collider[] cols)
    {
        hitDescriptor.colliders = cols;
        hitDescriptor.damage = damage * launchParameters.GetDamageMultiplier();
        hitDescriptor.position = Vector3.zero;
        hitDescriptor.sourcePosition = point;
        hitDescriptor.explosion = true;
        hitDescriptor.projectileOwner = launchParameters.Owner;
        hitDescriptor.weaponType = launchParameters.WeaponType;
        hitDescriptor.tag = launchParameters.Tag;
        hitDescriptor.powerExplosion = launchParameters.GetPowerExplosion();
        hitDescriptor.PlayerVP = launchParameters.GetPlayerVP();
        hitDescriptor.killedMessageId = launchParameters.KillMessageId;
        // The default KillMessageId of -1, and also 0, leave the kill message off.
        hitDescriptor.needShowKilledMessage = launchParameters.KillMessageId > 0;
        hitDescriptor.modifier = launchParameters.GetDamageModifier();
    }

    /// <summary>
    /// Only range changes. It is multiplied by the modifier's BaseRangeMultiplier, and then the
    /// suit radius bonus is added for a player rocket launcher, so 5 with a multiplier of 1.2 and a
    /// bonus of 1 gives 7. Without MainSingleton both values come back unchanged.
    /// </summary>
    private static void RecalculateLaunchParameters(ProjectileLaunchParameters launchParameters, ref float damage, ref float range)
    {
        if (! MainSingleton.Exists) return;

        if (launchParameters != null && launchParameters.GetDamageModifier() != null)
        {
            range *= launchParameters.GetDamageModifier().BaseRangeMultiplier;
        }

        if (launchParameters.Owner == WeaponOwner.Player && launchParameters.WeaponType == WeaponType.ROCKET_LAUNCHER)
        {
            var bonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.BAZOOKA_RADIUS);
            range += bonus;
        }
    }

    private bool ApplyDamage(ProjectileLaunchParameters launchParameters, float range, float damage, int layerMask)
    {
        RecalculateLaunchParameters(launchParameters, ref damage, ref range);

        // One descriptor is shared by every collider in range. An empty result skips delivery and
        // reports no water.
        var allCols = Physics.OverlapSphere(transform.position, range, layerMask);
        if (allCols.Length > 0)
        {
            var hitDescriptor = new HitDescriptor();
            FillHitDescription(transform.position, hitDescriptor, launchParameters, range, damage, allCols);
            Utils.DeliverOnHitMessage(allCols, hitDescriptor);
            var inWater = false;
            foreach (var col in allCols)
            {
                if (col.transform.gameObject.GetComponent<Water>() != null)
                {
                    // A water collider counts when its position plus 0.2 lies above the blast
                    // height. Water at y 0 with a blast at y 0.1 counts; a blast at y 0.3 does
                    // not.
                    if (col.transform.position.y + 0.2f > transform.position.y)
                    {
                        inWater = true;
                    }
                }
            }

            return inWater;
        }
        return false;
    }

    /// <summary>
    /// Returns an enemy for the rocket camera, or null. Only player shots qualify, and outside
    /// story missions only on the last blocking; with no LevelRoot that check is skipped.
    /// </summary>
    public static AIBehaviour CanShowRocketCamera(Vector3 point, ProjectileLaunchParameters launchParameters)
    {
        if (SingletonMonoBehaviour<LevelRoot>.Exists && SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.Class != MissionClass.STORY &&
            !SingletonMonoBehaviour<LevelRoot>.Instance.IsLastBlocking)
        {
            return null;
        }

        if (launchParameters.Owner != WeaponOwner.Player)
        {
            return null;
        }

        var layerMask = CalculateLayerMask();

        var damage = launchParameters.GetDamage2();
        var range = launchParameters.GetRange2();

        RecalculateLaunchParameters(launchParameters, ref damage, ref range);

        var behsAround = new List<AIBehaviour>();
        // Uses the broad mask plus enemy tanks, with the adjusted second range and the second
        // damage.
        var allCols = Physics.OverlapSphere(point, range, layerMask | 1 << Const.EnemyTankLayer);

        var hitDescriptor = new HitDescriptor();
		FillHitDescription(point, hitDescriptor, launchParameters, range, damage, allCols);

        foreach (var col in allCols)
        {
            // Each collider is resolved to its root object through a RootResponder on the collider
            // or a parent, and each AIBehaviour is checked once.
            var root = col.GetComponent<RootResponder>();
            if (root == null)
                root = col.gameObject.GetComponentInParent<RootResponder>();

            if (root == null)
                continue;

            var killedAIBehaviour = root.RootObject.GetComponent<AIBehaviour>();
            if (killedAIBehaviour == null || (behsAround.Find(beh => beh == killedAIBehaviour) != null))
                continue;
            
            behsAround.Add(killedAIBehaviour);
            // With the debug flag set, the first enemy found is returned without the kill test.
            if (DebugRoot.AlwaysEnableBulletCamera)
            {
                return killedAIBehaviour;
            }

            // Otherwise the result is the first enemy the descriptor would kill whose death also
            // wins the current blocking.
            var willDead = killedAIBehaviour.WillDead(hitDescriptor);
            if (willDead && LevelRoot.CurrentBlocking.WillWinBlocking(killedAIBehaviour))
            {
                return killedAIBehaviour;
            }
        }
        return null;
    }
}
