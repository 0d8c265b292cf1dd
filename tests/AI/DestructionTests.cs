using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A destructible (Vehicles.xml, VehicleType false) comes from its spawner as its model alone; the player's hits break
// its parts damage_01.. in turn by its health; the last one ends it: it explodes and counts as killed. The enemies'
// shots do not hurt their own cover.
public class DestructionTests
{
    static bool PartStands(AIDestructionBehaviour cannon, string part)
    {
        Transform t = Utils.FindTransform(cannon.transform, part, true);
        return t != null && t.gameObject.activeInHierarchy;
    }

    [Fact]
    public void ACannonBreaksPartByPartUnderThePlayersHitsAndCountsWhenDestroyed()
    {
        AIMission mission = AIMission.Create();
        AIDestructionSpawner spawner = mission.AddDestructionSpawner(new Vector3(4f, 0f, 20f));
        ANode_AIDestructionSpawner node = mission.AddNode<ANode_AIDestructionSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.destructionIDs = new List<string> { "Cannon" };
        });
        ANode_Win win = mission.AddAfter<ANode_Win, Cond_KillN>(node, c => { c._nodeSpawner = node; c.n = 1; });
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.All<AIDestructionBehaviour>().Exists(d => d.IsAlive), 5f));
        AIDestructionBehaviour cannon = AIMission.All<AIDestructionBehaviour>().Find(d => d.IsAlive);
        Assert.Equal(new Vector3(4f, 0f, 20f), cannon.transform.position);
        Assert.True(PartStands(cannon, "damage_01") && PartStands(cannon, "damage_02") && PartStands(cannon, "damage_03"));

        // 100 health, three parts: the first goes below 66, the second below 33, the last at 0.
        HitDescriptor enemyShot = AIMission.PlayerShot(50f, null);
        enemyShot.projectileOwner = WeaponOwner.EnemyHuman;
        AIMission.Hit(cannon, enemyShot);
        Assert.Equal(100f, cannon.Health);

        AIMission.Hit(cannon, AIMission.PlayerShot(40f, null));
        Assert.False(PartStands(cannon, "damage_01"));
        Assert.True(PartStands(cannon, "damage_02"));
        AIMission.Hit(cannon, AIMission.PlayerShot(40f, null));
        Assert.False(PartStands(cannon, "damage_02"));
        Assert.True(cannon.IsAlive);
        Assert.False(AIMission.IsActive(win));

        AIMission.Hit(cannon, AIMission.PlayerShot(40f, null));
        Assert.False(cannon.IsAlive);
        Assert.False(PartStands(cannon, "damage_03"));
        Assert.True(mission.RunUntil(() => AIMission.IsActive(win), 2f));
    }
}
