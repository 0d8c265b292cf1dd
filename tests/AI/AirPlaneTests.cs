using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Air planes come in the groups of their squad (AirPlaneGroups.xml) from a group spawner: bombers fly over for their
// LengthFlight and are gone (counted as escaped), fighters fly at the player firing their guns; one shot down falls,
// crashes and counts as killed. (The fighters' flight turns with Transform.RotateAroundLocal about world axes: with
// the stand-in's local axes it pitches the right way while the plane flies towards +z, so the player looks to -z here.)
public class AirPlaneTests
{
    static List<AIAirPlaneBase> Planes()
    {
        return AIMission.All<AIAirPlaneBase>();
    }

    static AIMission MissionWith(string squad, out ANode_AIAirPlanesSpawner node)
    {
        AIMission mission = AIMission.Create();
        mission.PlayerLooks(Vector3.back);
        AIGroupAirPlaneSpawner spawner = mission.AddAirPlaneSpawner(new Vector3(0f, 40f, -150f), Vector3.forward);
        node = mission.AddNode<ANode_AIAirPlanesSpawner>(n =>
        {
            n.spawns.Add(spawner);
            n.squadIDs.Add(squad);
        });
        return mission;
    }

    [Fact]
    public void BombersFlyOverInTheirGroupAndAreGoneAfterTheirFlight()
    {
        ANode_AIAirPlanesSpawner node;
        AIMission mission = MissionWith("Bombers", out node);
        ANode_Lose lose = mission.AddAfter<ANode_Lose, Cond_EscapedN>(node, c => { c._nodeSpawner = node; c.n = 3; });
        mission.Start();

        Assert.True(mission.RunUntil(() => Planes().Count == 3, 10f));
        List<AIAirPlaneBase> bombers = Planes();
        List<Vector3> start = bombers.ConvertAll(b => b.transform.position);
        mission.Run(1f);
        for (int i = 0; i < bombers.Count; i++)
        {
            Vector3 flown = bombers[i].transform.position - start[i];
            Assert.InRange(flown.magnitude, 25f, 35f);
            Assert.True(Vector3.Dot(flown.normalized, Vector3.forward) > 0.99f);
        }

        // 300 m at 30 m/s: gone after 10 s, escaped.
        Assert.True(mission.RunUntil(() => Planes().Count == 0, 11f));
        Assert.True(mission.RunUntil(() => AIMission.IsActive(lose), 1f));
    }

    [Fact]
    public void FightersFireAtThePlayerAndOneShotDownCrashesAndCounts()
    {
        ANode_AIAirPlanesSpawner node;
        AIMission mission = MissionWith("Fighters", out node);
        ANode_Win win = mission.AddAfter<ANode_Win, Cond_KillN>(node, c => { c._nodeSpawner = node; c.n = 1; });
        mission.Start();

        Assert.True(mission.RunUntil(() => Planes().Count == 2, 10f));
        Assert.True(mission.RunUntil(() => SingletonMonoBehaviour<TrailsCacher>.Exists && SingletonMonoBehaviour<TrailsCacher>.Instance.FlyingCount > 0, 20f));

        AIAirPlaneBase fighter = Planes()[0];
        HitDescriptor hit = AIMission.PlayerShot(1000f, null);
        fighter.SendMessage("OnHit", hit);
        float height = fighter.transform.position.y;
        mission.Run(1f);
        Assert.True(fighter == null || fighter.transform.position.y < height);
        Assert.True(mission.RunUntil(() => fighter == null, 20f));
        Assert.True(mission.RunUntil(() => AIMission.IsActive(win), 1f));
    }
}
