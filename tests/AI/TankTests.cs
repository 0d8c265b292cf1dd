using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A tank runs the XML script its spawner names (TankScripts/default.xml): it drives along its trajectory to the fire
// point at its end, turns, fires its gun at the player, then its machine gun, waits and goes round again; hit to
// death it stops, is counted for the blocking and leaves its wreck.
public class TankTests
{
    static List<AITankBehaviour_Wrapper> Tanks()
    {
        return AIMission.All<AITankBehaviour_Wrapper>().FindAll(t => t.IsAlive && t.transform.position.y < 500f);
    }

    [Fact]
    public void ATankDrivesToItsFirePointTurnsFiresAndDiesCounted()
    {
        AIMission mission = AIMission.Create();
        AITankSpawner spawner = mission.AddTankSpawner(new Vector3(0f, 0f, 60f), new Vector3(0f, 0f, 40f), new Vector3(10f, 0f, 30f));
        ANode_AITankSpawner node = mission.AddNode<ANode_AITankSpawner>(n => n.spawns.Add(spawner));
        ANode_Win win = mission.AddAfter<ANode_Win, Cond_KillN>(node, c => { c._nodeSpawner = node; c.n = 1; });
        mission.Start();

        Assert.True(mission.RunUntil(() => Tanks().Count == 1, 5f));
        AITankBehaviour_Wrapper tank = Tanks()[0];
        Assert.Equal("EnemyHeavyVehicle2", tank.GetId());

        // It drives to the fire point and stops there.
        Assert.True(mission.RunUntil(() => Vector3.Distance(tank.transform.position, new Vector3(10f, 0f, 30f)) < 2f, 20f));

        // It turns and fires its gun: a shell leaves for the player.
        Assert.True(mission.RunUntil(() => AIMission.All<Rocket>().Exists(r => r.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0f), 15f));
        Rocket shell = AIMission.All<Rocket>().Find(r => r.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0f);
        Assert.True(Vector3.Dot(shell.GetComponent<Rigidbody>().velocity.normalized, (PlayerRoot.Position - tank.transform.position).normalized) > 0.9f);
        Assert.True(Vector3.Distance(tank.transform.position, new Vector3(10f, 0f, 30f)) < 2f);

        HitDescriptor hit = AIMission.PlayerShot(1000f, null);
        hit.weaponType = WeaponType.ROCKET_LAUNCHER;
        hit.hitType = WeaponHitType.ANTI_TANK;
        AIMission.Hit(tank, hit);
        Assert.False(tank.IsAlive);
        Assert.True(mission.RunUntil(() => AIMission.IsActive(win), 3f));
        Vector3 deathPlace = tank.transform.position;
        Assert.True(mission.RunUntil(() => AIMission.All<AITankHider>().Exists(w => Vector3.Distance(w.transform.position, deathPlace) < 0.5f), 3f));
        Assert.True(mission.RunUntil(() => Tanks().Count == 0, 3f));
    }
}
