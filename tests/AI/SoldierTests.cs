using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A soldier's life in a blocking: from his spawner to a firepoint, his shots, grenades and charges at the player, his
// fear after the peace time, a running target's escape, his death.
public class SoldierTests
{
    static AIMission MissionWith(string enemyID, int count, out ANode_AIHumanSpawner node)
    {
        AIMission mission = AIMission.Create();
        mission.AddFirePoint(new Vector3(-3f, 0f, 15f), false);
        mission.AddFirePoint(new Vector3(3f, 0f, 18f), false);
        AIHumanSpawner left = mission.AddHumanSpawner(new Vector3(-5f, 0f, 30f));
        AIHumanSpawner right = mission.AddHumanSpawner(new Vector3(5f, 0f, 30f));
        node = mission.AddNode<ANode_AIHumanSpawner>(n =>
        {
            n.spawns.Add(left);
            n.spawns.Add(right);
            n.randomDistribution = false;
            for (int i = 0; i < count; i++)
            {
                n.enemyIDs.Add(enemyID);
            }
        });
        return mission;
    }

    [Fact]
    public void ASoldierRunsFromHisSpawnerToAFirepointAndShootsThePlayer()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyStandard", 1, out node);
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 1, 5f));
        AIHumanBehaviour_Wrapper soldier = AIMission.Soldiers(false)[0];
        Assert.True(mission.RunUntil(() => AIMission.State(soldier).StartsWith("FirepointLoop"), 10f));
        Assert.Contains(mission.Blocking.PointsController.FirePoints, fp => Vector3.Distance(fp.transform.position, soldier.transform.position) < 0.1f);

        Assert.True(mission.RunUntil(() => PlayerRoot.HealthPercentage < 1f, 30f));
        Assert.True(mission.RunUntil(() => AIMission.State(soldier).StartsWith("FirepointLoop"), 10f));
    }

    [Fact]
    public void AGrenadierThrowsAGrenadeAtThePlayerWhoHidesInCover()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyGrenadier", 1, out node);
        mission.Start();
        mission.Press(GameInput.Buttons.Cover);

        // Grenades wait for the battle period of the blocking's hivemind (after 20 s) and for the player to hide 5 s.
        Assert.False(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => AIMission.State(s).StartsWith("GrenadeThrow")), 15f));
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => AIMission.State(s).StartsWith("GrenadeThrow")), 30f));
        float health = PlayerRoot.HealthPercentage;
        Assert.True(mission.RunUntil(() => PlayerRoot.HealthPercentage < health, 10f));
    }

    [Fact]
    public void AStormtrooperChargesThePlayer()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyStormtrooper", 1, out node);
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => AIMission.State(s).StartsWith("Charge")), 60f));
        AIHumanBehaviour_Wrapper soldier = AIMission.Soldiers(false)[0];
        float distance = Vector3.Distance(soldier.transform.position, PlayerRoot.Position);
        mission.Run(3f);
        Assert.True(Vector3.Distance(soldier.transform.position, PlayerRoot.Position) < distance);
    }

    [Fact]
    public void SoldiersWaitInThePeaceTimeAndAreAfraidWhenItEnds()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyStandard", 2, out node);
        mission.AddNode<ANode_StartPeaceTime>(n =>
        {
            n.MinAfraidTime = 5f;
            n.MaxAfraidTime = 5f;
        });
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 2, 5f));
        mission.Run(5f);
        Assert.All(AIMission.Soldiers(false), s => Assert.StartsWith("Idle", AIMission.State(s)));

        AIMission.Hit(AIMission.Soldiers(false)[0], AIMission.PlayerShot(5f, null));
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Exists(s => AIMission.State(s).Contains("StateAfraid")), 3f));
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).TrueForAll(s => AIMission.State(s).StartsWith("FirepointLoop") || AIMission.State(s).StartsWith("ShootSequence")), 20f));
    }

    [Fact]
    public void AHeadShotKillsASoldierWhoIsParkedAndCountedForTheBlockingsCondition()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyStandard", 1, out node);
        ANode_Win win = mission.AddAfter<ANode_Win, Cond_KillN>(node, c => { c._nodeSpawner = node; c.n = 1; });
        mission.Start();
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 1, 5f));
        AIHumanBehaviour_Wrapper soldier = AIMission.Soldiers(false)[0];
        Collider head = System.Array.Find(soldier.GetComponentsInChildren<Collider>(), c => c.name == "Bip01 Head");
        Collider thigh = System.Array.Find(soldier.GetComponentsInChildren<Collider>(), c => c.name == "Bip01 L Thigh");

        // 20 health: a 10 damage shot in the leg leaves him alive, the same shot in the head (coefficient 3) kills.
        AIMission.Hit(soldier, AIMission.PlayerShot(10f, thigh));
        mission.Run(0.5f);
        Assert.True(soldier.IsAlive);
        Assert.False(AIMission.IsActive(win));
        AIMission.Hit(soldier, AIMission.PlayerShot(10f, head));
        Assert.False(soldier.IsAlive);
        Assert.StartsWith("Death", AIMission.State(soldier));

        Assert.True(mission.RunUntil(() => AIMission.IsActive(win), 2f));
        Assert.Equal(1, node.GetSpawnObjects()[0].KilledTargetsCount + node.GetSpawnObjects()[1].KilledTargetsCount);
        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 0, 10f));
    }

    [Fact]
    public void ARunningTargetEscapesAndTheEscapeCountsForTheBlockingsCondition()
    {
        ANode_AIHumanSpawner node;
        AIMission mission = MissionWith("EnemyOfficer", 1, out node);
        AIHumanEscapePoint escape = mission.AddEscapePoint(new Vector3(30f, 0f, 40f));
        node.specialParams.Add(new SpecialParams { targetType = EnemyTargetType.RUNNING_TARGET, targetCount = 1 });
        ANode_Lose lose = mission.AddAfter<ANode_Lose, Cond_EscapedN>(node, c => { c._nodeSpawner = node; c.n = 1; });
        mission.Start();

        Assert.True(mission.RunUntil(() => AIMission.Soldiers(false).Count == 1, 5f));
        AIHumanBehaviour_Wrapper target = AIMission.Soldiers(false)[0];
        Assert.True(mission.RunUntil(() => AIMission.State(target).Contains("StateEscaped"), 5f));
        Vector3 last = target.transform.position;
        Assert.True(mission.RunUntil(() =>
        {
            if (target.transform.position.y < 500f)
            {
                last = target.transform.position;
            }
            return AIMission.IsActive(lose);
        }, 40f));
        Assert.True(Vector3.Distance(escape.transform.position, last) < 1f);
    }
}
