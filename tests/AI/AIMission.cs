using System;
using System.Collections.Generic;
using Normandy.AIHuman;
using Normandy.AITank;
using UnityEngine;

// A mission built in code the way the level's scene, LevelBuilderUtility.InstantiateCommonPrefabs and
// LevelRoot.InitBlockings build one: the level root with the AI's common components, one blocking with its firepoints,
// spawners and nodes, started as LevelRoot starts its current blocking. The action graph is left empty: a test
// activates its spawner nodes and checks its conditions itself.
public sealed class AIMission
{
    public readonly GameObject Level;
    public readonly LevelRoot Root;
    public readonly Blocking Blocking;
    public readonly AIWatcher Watcher;
    public readonly List<string> Log = new List<string>();

    private AIMission(string hivemind)
    {
        Engine.Reset();
        Singleton<AIConfiguration>.DestroyInstance();
        UnityEngine.Random.seed = 7;
        Application.logMessageReceived += (condition, stack, type) => Log.Add(type + ": " + condition);

        Level = new GameObject("Level");
        // The level's own start (loading screens, prefetch, cut-scenes) is LevelCreator's: it does not run here.
        Level.AddComponent<LevelCreator>().enabled = false;
        Root = Level.AddComponent<LevelRoot>();
        Root.enabled = false;
        Root.LoadedMissionData.Hivemind = hivemind;
        Level.AddComponent<LevelRootCoversController>();
        Level.AddComponent<WinLoseConditionChecker>();
        Watcher = Level.AddComponent<AIWatcher>();
        Level.AddComponent<AIAllySpawnSystem>();
        Level.AddComponent<AIFactory>();

        GameObject blockings = new GameObject(BlockingsList.BLOCKINGS_LIST_GAMEOBJECT_NAME);
        blockings.transform.parent = Level.transform;
        blockings.AddComponent<BlockingsList>();
        GameObject blockingObject = new GameObject("Blocking_01");
        blockingObject.transform.parent = blockings.transform;
        Blocking = blockingObject.AddComponent<Blocking>();
        Blocking.ActionTree = blockingObject.AddComponent<GameplayTree>();
        Root._blockings = new List<Blocking> { Blocking };
    }

    public static AIMission Create()
    {
        return new AIMission("Default");
    }

    public static AIMission Create(string hivemind)
    {
        return new AIMission(hivemind);
    }

    public AIHivemind Hivemind
    {
        get { return Blocking.Hivemind; }
    }

    private T AddDummy<T>(string name, Vector3 position, Vector3 forward) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = Blocking.transform;
        go.transform.position = position;
        if (forward != Vector3.zero)
        {
            go.transform.rotation = Quaternion.LookRotation(forward);
        }
        return go.AddComponent<T>();
    }

    public AIHumanFirePoint AddFirePoint(Vector3 position, bool ally)
    {
        AIHumanFirePoint fp = AddDummy<AIHumanFirePoint>(ally ? "AllyFirePoint" : "FirePoint", position, Vector3.back);
        fp.Ally = ally;
        Blocking.PointsController.AddFirePoint(fp);
        return fp;
    }

    public VantagePoint AddVantagePoint(Vector3 position)
    {
        VantagePoint vp = AddDummy<VantagePoint>("VantagePoint", position, Vector3.forward);
        Blocking.PointsController.VantagePoints.Add(vp);
        return vp;
    }

    public AIHumanEscapePoint AddEscapePoint(Vector3 position)
    {
        AIHumanEscapePoint ep = AddDummy<AIHumanEscapePoint>("EscapePoint", position, Vector3.zero);
        Blocking.PointsController.EscapePoints.Add(ep);
        return ep;
    }

    public AIHumanSpawner AddHumanSpawner(Vector3 position)
    {
        AIHumanSpawner spawner = AddDummy<AIHumanSpawner>("HumanSpawner", position, Vector3.back);
        Blocking.SpawnersController.HumanSpawners.Add(spawner);
        return spawner;
    }

    public AIDestructionSpawner AddDestructionSpawner(Vector3 position)
    {
        AIDestructionSpawner spawner = AddDummy<AIDestructionSpawner>("DestructionSpawner", position, Vector3.back);
        Blocking.SpawnersController.DestructionSpawns.Add(spawner);
        return spawner;
    }

    public AIGroupAirPlaneSpawner AddAirPlaneSpawner(Vector3 position, Vector3 forward)
    {
        AIGroupAirPlaneSpawner spawner = AddDummy<AIGroupAirPlaneSpawner>("AirPlaneSpawner", position, forward);
        Blocking.SpawnersController.AirPlaneSpawners.Add(spawner);
        return spawner;
    }

    // A tank spawner at the trajectory's first point, the trajectory's points as given.
    public AITankSpawner AddTankSpawner(params Vector3[] trajectory)
    {
        AITankSpawner spawner = AddDummy<AITankSpawner>("TankSpawner", trajectory[0], trajectory[1] - trajectory[0]);
        Trajectory path = AddDummy<Trajectory>("TankTrajectory", trajectory[0], Vector3.zero);
        for (int i = 0; i < trajectory.Length; i++)
        {
            GameObject point = new GameObject("Point" + i);
            point.transform.parent = path.transform;
            point.transform.position = trajectory[i];
            point.AddComponent<TrajectoryPoint>();
        }
        typeof(AITankSpawner).GetField("MoveTrajectories", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(spawner, new[] { path });
        Blocking.SpawnersController.TankSpawners.Add(spawner);
        return spawner;
    }

    // A spawner node of the blocking's action graph, its spawners given.
    public T AddNode<T>(Action<T> setUp) where T : ANode_BaseSpawner
    {
        T node = AddDummy<T>(typeof(T).Name, Blocking.transform.position, Vector3.zero);
        node.Init();
        setUp(node);
        return node;
    }

    // The blocking starts as LevelRoot starts it: its data from the mission (the hivemind), then launched.
    public void Start()
    {
        Blocking.InitByLoadedMissionData(Root.LoadedMissionData, 0);
        Blocking.SetEnable(true, false);
        Blocking.PointsController.CalculateShootingFirepoints();
        Blocking.SpawnersController.CalculateShootingFirepoints();
        GameMessenger.Send(GameMessenger.Messages.CurrentBlockingStarted);
    }

    public void Run(float seconds)
    {
        Engine.Frames(Mathf.CeilToInt(seconds / Engine.FrameStep));
    }

    // Runs frames until the check holds (at most the seconds given); whether it held.
    public bool RunUntil(Func<bool> check, float seconds)
    {
        for (int i = 0; i < Mathf.CeilToInt(seconds / Engine.FrameStep); i++)
        {
            if (check())
            {
                return true;
            }
            Engine.Frame();
        }
        return check();
    }

    public static List<T> All<T>() where T : UnityEngine.Object
    {
        return new List<T>(UnityEngine.Object.FindObjectsOfType<T>());
    }

    // A shot of the player's that kills whoever it hits (at the collider given, e.g. a head).
    public static HitDescriptor PlayerShot(float damage, Collider collider)
    {
        HitDescriptor hit = new HitDescriptor();
        hit.damage = damage;
        hit.projectileOwner = WeaponOwner.Player;
        hit.weaponType = WeaponType.RIFLE;
        hit.hitType = WeaponHitType.COMMON;
        hit.colliders = collider != null ? new[] { collider } : new Collider[0];
        hit.position = collider != null ? collider.transform.position : Vector3.zero;
        return hit;
    }

    public static void Hit(Component target, HitDescriptor hit)
    {
        target.gameObject.SendMessage("OnHit", hit, SendMessageOptions.DontRequireReceiver);
    }
}
