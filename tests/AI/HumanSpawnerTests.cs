using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HumanSpawnerTests
{
    [Fact]
    public void NodeSendsItsSquadInWavesThroughTheFactoryAndItsPool()
    {
        AIMission mission = AIMission.Create();
        mission.AddFirePoint(new Vector3(-3f, 0f, 15f), false);
        mission.AddFirePoint(new Vector3(3f, 0f, 15f), false);
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        ANode_AIHumanSpawner node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.squadIDs.Add("Riflemen");
            n.squadCounts.Add(2);
            n.waveCount = 2;
            n.waveInterval = 8f;
        });
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 2, 10f));
        List<AIHumanBehaviour_Wrapper> firstWave = AIMission.Soldiers(false);
        Assert.All(firstWave, h => Assert.StartsWith("EnemyStandard(Clone)", h.name));

        foreach (AIHumanBehaviour_Wrapper soldier in firstWave)
        {
            AIMission.Hit(soldier, AIMission.PlayerShot(1000f, null));
        }
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 2, 20f));

        // The second wave's soldiers are the first wave's: parked after their deaths, they came back from the pool.
        Assert.True(AIMission.Soldiers(false).TrueForAll(h => firstWave.Contains(h)));
        Assert.Equal(2, node.GetSpawnObjects()[0].KilledTargetsCount);
        Assert.DoesNotContain(mission.Log, l => l.Contains("spawnedNotFromPool"));
    }

    [Fact]
    public void UnknownSquadIsWarnedAndSpawnsNothing()
    {
        AIMission mission = AIMission.Create();
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.squadIDs.Add("NoSuchSquad");
        });
        mission.Start();
        mission.Run(2f);

        Assert.Empty(AIMission.Soldiers(false));
        Assert.Contains(mission.Log, l => l.Contains("no squad NoSuchSquad"));
    }
}
