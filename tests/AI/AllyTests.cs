using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AllyTests
{
    // Allies come at the blocking's start, one at each ally firepoint; they shoot at the enemies (not before any
    // comes), and their shots only frighten: allies do no damage (DebugRoot.AlliesDamage off).
    [Fact]
    public void AlliesSpawnAtTheirFirepointsAndShootAtTheEnemiesWithoutHarm()
    {
        AIMission mission = AIMission.Create();
        AIHumanFirePoint left = mission.AddFirePoint(new Vector3(-4f, 0f, 5f), true);
        AIHumanFirePoint right = mission.AddFirePoint(new Vector3(4f, 0f, 5f), true);
        mission.AddFirePoint(new Vector3(0f, 0f, 20f), false);
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.enemyIDs.Add("EnemyOfficer");
            n.interval = 10f;
        });
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(true).Count == 2, 5f));
        Assert.False(mission.RunUntil(() => AIMission.Soldiers(true).Exists(a => AIMission.State(a).StartsWith("ShootSequence")), 8f));
        List<Vector3> places = AIMission.Soldiers(true).ConvertAll(a => a.transform.position);
        Assert.Contains(places, p => Vector3.Distance(p, left.transform.position) < 0.5f);
        Assert.Contains(places, p => Vector3.Distance(p, right.transform.position) < 0.5f);

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 1, 5f));
        AIHumanBehaviour_Wrapper enemy = AIMission.Soldiers(false)[0];
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(true).Exists(a => AIMission.State(a).StartsWith("ShootSequence")), 20f));
        mission.Run(5f);
        Assert.Equal(enemy.MaxHealth, enemy.Health);
    }
}
