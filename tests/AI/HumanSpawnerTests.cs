using System.Collections.Generic;
using Normandy.AIHuman;
using UnityEngine;
using Xunit;

public class HumanSpawnerTests
{
    private static List<AIHumanBehaviour_Wrapper> Living()
    {
        return AIMission.All<AIHumanBehaviour_Wrapper>().FindAll(h => h.IsAlive && h.Activated && h.transform.position.y < 500f);
    }

    [Fact]
    public void NodeSendsItsSquadInWavesThroughTheFactoryAndItsPool()
    {
        AIMission mission = AIMission.Create();
        mission.AddFirePoint(new Vector3(0f, 0f, 10f), false);
        mission.AddFirePoint(new Vector3(4f, 0f, 10f), false);
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        ANode_AIHumanSpawner node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.squadIDs.Add("Riflemen");
            n.squadCounts.Add(2);
            n.waveCount = 2;
            n.waveInterval = 1f;
        });
        mission.Start();

        node.Activate();
        Assert.True(mission.RunUntil(() => Living().Count == 2, 5f));
        List<AIHumanBehaviour_Wrapper> firstWave = Living();
        Assert.All(firstWave, h => Assert.StartsWith("EnemyStandard(Clone)", h.name));

        foreach (AIHumanBehaviour_Wrapper soldier in firstWave)
        {
            AIMission.Hit(soldier, AIMission.PlayerShot(1000f, null));
        }
        Assert.True(mission.RunUntil(() => { node.Process(); return Living().Count == 2; }, 20f));

        // The second wave's soldiers are the first wave's, parked and taken from the factory's pool again.
        Assert.True(Living().TrueForAll(h => firstWave.Contains(h)));
        Assert.Equal(2, spawner.KilledTargetsCount);
    }

    [Fact]
    public void SpawnerWithoutEnemiesSpawnsNothing()
    {
        AIMission mission = AIMission.Create();
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        ANode_AIHumanSpawner node = mission.AddNode<ANode_AIHumanSpawner>(n => n.spawns.Add(spawner));
        mission.Start();

        node.Activate();
        mission.Run(2f);

        Assert.Empty(Living());
        Assert.True(spawner.DestroyedAllSpawned);
    }

    [Fact]
    public void UnknownSquadIsWarnedAndSpawnsNothing()
    {
        AIMission mission = AIMission.Create();
        AIHumanSpawner spawner = mission.AddHumanSpawner(new Vector3(0f, 0f, 30f));
        ANode_AIHumanSpawner node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.squadIDs.Add("NoSuchSquad");
        });
        mission.Start();

        node.Activate();
        mission.Run(2f);

        Assert.Empty(Living());
        Assert.Contains(mission.Log, l => l.Contains("no squad NoSuchSquad"));
    }
}
