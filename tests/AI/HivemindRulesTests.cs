using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules of the blocking's hivemind (Hivemind.xml, "Default": an opening period of 20 s, then the battle) and of the
// share of a node's enemies among its spawners.
public class HivemindRulesTests
{
    static AIMission MissionWith(int soldiers, int firepoints, out ANode_AIHumanSpawner node)
    {
        AIMission mission = AIMission.Create();
        for (int i = 0; i < firepoints; i++)
        {
            mission.AddFirePoint(new Vector3(-8f + 4f * i, 0f, 15f + (i % 2) * 3f), false);
        }
        AIHumanSpawner left = mission.AddHumanSpawner(new Vector3(-5f, 0f, 30f));
        AIHumanSpawner right = mission.AddHumanSpawner(new Vector3(5f, 0f, 30f));
        node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(left);
            n.spawns.Add(right);
            n.randomDistribution = false;
            for (int i = 0; i < soldiers; i++)
            {
                n.enemyIDs.Add("EnemyStandard");
            }
        });
        return mission;
    }

    static int Shooting()
    {
        return AIMission.Soldiers(false).FindAll(s => AIMission.State(s).StartsWith("ShootSequence")).Count;
    }

    [Fact]
    public void NoMoreSoldiersShootAtOnceThanThePeriodHasShootingTickets()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith(5, 5, out node);
        mission.Start();

        // Opening: 2 shooting tickets; battle (after 20 s): 3.
        int most = 0;
        mission.RunUntil(() => { most = Mathf.Max(most, Shooting()); return Time.time > 19f; }, 20f);
        Assert.Equal(2, most);
        most = 0;
        mission.RunUntil(() => { most = Mathf.Max(most, Shooting()); return false; }, 40f);
        Assert.Equal(3, most);
    }

    [Fact]
    public void AFirepointHoldsOneSoldierAndALeftOneCoolsBeforeTheNext()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith(3, 2, out node);
        mission.Start();

        // Three soldiers, two firepoints: never two at one; the one left over waits where he is.
        List<AIHumanFirePoint_Base> firepoints = mission.Blocking.PointsController.FirePoints;
        mission.RunUntil(() =>
        {
            foreach (AIHumanFirePoint_Base fp in firepoints)
            {
                Assert.True(AIMission.Soldiers(false).FindAll(s => Vector3.Distance(s.transform.position, fp.transform.position) < 0.3f).Count <= 1);
            }
            return false;
        }, 15f);
        List<AIHumanBehaviour_Wrapper> held = AIMission.Soldiers(false).FindAll(s => firepoints.Exists(fp => Vector3.Distance(s.transform.position, fp.transform.position) < 0.3f));
        Assert.Equal(2, held.Count);

        // One of them dies: his firepoint is hot (Hivemind.xml: 3, cooling by 0.5 a second after a death) for 6 s.
        AIHumanBehaviour_Wrapper dead = held[0];
        AIHumanFirePoint_Base freed = firepoints.Find(fp => Vector3.Distance(dead.transform.position, fp.transform.position) < 0.3f);
        AIMission.Hit(dead, AIMission.PlayerShot(1000f, null));
        Assert.False(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => Vector3.Distance(s.transform.position, freed.transform.position) < 0.3f), 5f));
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => Vector3.Distance(s.transform.position, freed.transform.position) < 0.3f), 20f));
    }

    [Fact]
    public void ADisposableSpawnerSendsOneEnemyAndTheOthersTakeTheRest()
    {
        AIMission mission = AIMission.Create();
        for (int i = 0; i < 4; i++)
        {
            mission.AddFirePoint(new Vector3(-6f + 4f * i, 0f, 15f), false);
        }
        AIHumanSpawner once = mission.AddHumanSpawner(new Vector3(-5f, 0f, 30f));
        once.Disposable = true;
        AIHumanSpawner many = mission.AddHumanSpawner(new Vector3(5f, 0f, 30f));
        ANode_AIHumanSpawner node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(once);
            n.spawns.Add(many);
            n.randomDistribution = false;
            n.squadIDs.Add("Riflemen");
            n.squadCounts.Add(4);
        });
        mission.Start();

        Assert.True(mission.RunUntil(() => node.GetSpawnObjects()[0].AlreadySpawnedCount + node.GetSpawnObjects()[1].AlreadySpawnedCount == 4, 30f));
        Assert.Equal(1, node.GetSpawnObjects()[0].EnemySettingsToSpawn.Count);
        Assert.Equal(3, node.GetSpawnObjects()[1].EnemySettingsToSpawn.Count);
    }

    [Fact]
    public void OnlyDisposableSpawnersSendNoMoreEnemiesThanThereAreSpawners()
    {
        AIMission mission = AIMission.Create();
        mission.AddFirePoint(new Vector3(0f, 0f, 15f), false);
        AIHumanSpawner a = mission.AddHumanSpawner(new Vector3(-5f, 0f, 30f));
        AIHumanSpawner b = mission.AddHumanSpawner(new Vector3(5f, 0f, 30f));
        a.Disposable = true;
        b.Disposable = true;
        mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(a);
            n.spawns.Add(b);
            n.squadIDs.Add("Riflemen");
            n.squadCounts.Add(5);
        });
        mission.Start();

        mission.Run(15f);
        Assert.Equal(2, mission.Log.FindAll(l => l.Contains("AI spawned")).Count);
        Assert.Contains(mission.Log, l => l.Contains("5 enemies for 2 disposable spawners"));
    }
}
