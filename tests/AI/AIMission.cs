using System;
using System.Collections.Generic;
using System.IO;
using Normandy.AIHuman;
using UnityEngine;

// A mission built in code the way a mission scene holds one (the level's editor saves it as the level prefabs of
// Assets/Resources/Levels do): a level with one blocking, its vantage point, firepoints and spawners, and its action
// tree (a start node whose edges lead to the spawner nodes). Started as the game starts a scene: the player on a
// fresh save, LevelRoot and its LevelCreator (camera, HUD, player, AI prefetch), then the tap on the loading screen
// that starts the blocking.
public sealed class AIMission
{
    public readonly GameObject Level;
    public readonly Blocking Blocking;
    public readonly List<string> Log = new List<string>();

    private readonly GameObject _tree;
    private readonly GameplayNode _start;

    // The log of the current mission (one at a time: the engine is static).
    private static Application.LogCallback _logHandler;

    private AIMission()
    {
        Engine.Reset();
        Application.runFolder = Path.Combine(Path.GetTempPath(), "normandy-ai-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        StorageManagerCached.Reset();
        Singleton<AIConfiguration>.DestroyInstance();
        Singleton<WeaponManager>.DestroyInstance();
        Singleton<MissionsHelper>.DestroyInstance();
        Singleton<RegionsHelper>.DestroyInstance();
        ServerTimeHelper.SetServerTime(new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc));
        UnityEngine.Random.seed = 7;
        Application.logMessageReceived -= _logHandler;
        string logFile = Environment.GetEnvironmentVariable("AI_TEST_LOG");
        _logHandler = (condition, stack, type) =>
        {
            Log.Add(type + ": " + condition);
            if (!string.IsNullOrEmpty(logFile))
            {
                File.AppendAllText(logFile, Time.time.ToString("F2") + " " + type + ": " + condition + "\n" + (type == LogType.Log ? "" : stack + "\n"));
            }
        };
        Application.logMessageReceived += _logHandler;
        // The device's quality, as Boot sets it (hit effects and the other additional particle effects on).
        NormandyQualityRenderSettings.SetupQualityCategoryForCurrentDevice();
        MainSingleton.Get();
        // The player takes his rifle into the mission, as the missions screen gives it to him.
        MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(WeaponType.RIFLE);

        Level = new GameObject("Level");
        GameObject blockings = new GameObject(BlockingsList.BLOCKINGS_LIST_GAMEOBJECT_NAME);
        blockings.transform.parent = Level.transform;
        blockings.AddComponent<BlockingsList>();
        GameObject blockingObject = new GameObject("Blocking_AI");
        blockingObject.transform.parent = blockings.transform;
        Blocking = blockingObject.AddComponent<Blocking>();

        _tree = new GameObject("GameplayTree");
        _tree.transform.parent = Blocking.transform;
        GameObject start = new GameObject("ANode_Start");
        start.transform.parent = Blocking.transform;
        start.AddComponent<ANode_Base>();
        _start = start.AddComponent<GameplayNode>();
        _tree.AddComponent<GameplayTree>()._rootNode = _start;

        VantagePoint vp = AddDummy<VantagePoint>("VantagePoint_0", Vector3.zero, Vector3.forward);
        vp.id = 0;
        vp.ArrivableVantagePoint = true;
        Blocking.AddToStorage(vp.gameObject);
    }

    // The way the player looks from the blocking's vantage point (forward: +z).
    public void PlayerLooks(Vector3 forward)
    {
        Blocking.PointsController.VantagePoints[0].transform.rotation = Quaternion.LookRotation(forward);
    }

    public static AIMission Create()
    {
        return new AIMission();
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
        Blocking.AddToStorage(fp.gameObject);
        return fp;
    }

    public AIHumanEscapePoint AddEscapePoint(Vector3 position)
    {
        AIHumanEscapePoint ep = AddDummy<AIHumanEscapePoint>("EscapePoint", position, Vector3.zero);
        Blocking.AddToStorage(ep.gameObject);
        return ep;
    }

    public AIHumanSpawner AddHumanSpawner(Vector3 position)
    {
        AIHumanSpawner spawner = AddDummy<AIHumanSpawner>("HumanSpawner", position, Vector3.back);
        Blocking.AddToStorage(spawner.gameObject);
        return spawner;
    }

    public AIDestructionSpawner AddDestructionSpawner(Vector3 position)
    {
        AIDestructionSpawner spawner = AddDummy<AIDestructionSpawner>("DestructionSpawner", position, Vector3.back);
        Blocking.AddToStorage(spawner.gameObject);
        return spawner;
    }

    public AIGroupAirPlaneSpawner AddAirPlaneSpawner(Vector3 position, Vector3 forward)
    {
        AIGroupAirPlaneSpawner spawner = AddDummy<AIGroupAirPlaneSpawner>("AirPlaneSpawner", position, forward);
        Blocking.AddToStorage(spawner.gameObject);
        return spawner;
    }

    // A tank spawner at the trajectory's first point; its trajectory's points as given.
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
        Blocking.AddToStorage(spawner.gameObject);
        return spawner;
    }

    // A node of the blocking's tree that the start node leads to, set up as the level's editor sets its fields.
    public T AddNode<T>(Action<T> setUp) where T : ANode_Base
    {
        T node = AddDummy<T>(typeof(T).Name, Blocking.transform.position, Vector3.zero);
        GameplayNode gameplayNode = node.gameObject.AddComponent<GameplayNode>();
        node.Init();
        setUp(node);
        Connect(_start, gameplayNode, null);
        return node;
    }

    // An edge from the node to a new node (a win, a loss...) that passes when the condition holds; the new node.
    public TNode AddAfter<TNode, TCondition>(ANode_Base node, Action<TCondition> setUp) where TNode : ANode_Base where TCondition : Cond_Base
    {
        TNode next = AddDummy<TNode>(typeof(TNode).Name, Blocking.transform.position, Vector3.zero);
        GameplayNode nextNode = next.gameObject.AddComponent<GameplayNode>();
        TCondition condition = AddDummy<TCondition>(typeof(TCondition).Name, Blocking.transform.position, Vector3.zero);
        condition.Init();
        setUp(condition);
        Connect(node.GetComponent<GameplayNode>(), nextNode, condition);
        return next;
    }

    public static bool IsActive(ANode_Base node)
    {
        return node.GetComponent<GameplayNode>().IsActive();
    }

    private void Connect(GameplayNode from, GameplayNode to, Cond_Base condition)
    {
        GameplayEdge edge = AddDummy<GameplayEdge>("Edge_" + to.name, Blocking.transform.position, Vector3.zero);
        edge._ownerNode = from;
        edge._targetNode = to;
        edge._targetNodeCondition = condition;
        from.AddChild(edge);
    }

    // The level starts: LevelRoot (its LevelCreator makes the camera, the HUD and the player, prefetches the
    // blocking's enemies and, with no loading screen, starts the fight as its tap would).
    public void Start()
    {
        // The scene's start objects and the level root's components, as a mission scene holds them.
        new GameObject("GameInput").AddComponent<GameInput>();
        new GameObject("PowerupRoot").AddComponent<PowerupRoot>();
        new GameObject("AIFactory").AddComponent<AIFactory>();
        LevelRoot root = Level.AddComponent<LevelRoot>();
        root._blockings = new List<Blocking> { Blocking };
        Level.AddComponent<LevelComponents>();
        Level.AddComponent<LevelRootCoversController>();
        Level.AddComponent<GameplayTimeManager>();
        Level.AddComponent<WinLoseProcessor>();
        Level.AddComponent<WinLoseConditionChecker>();
        Level.AddComponent<AIWatcher>();
        Level.AddComponent<AIAllySpawnSystem>();
        if (!RunUntil(() => LevelRoot.IsGameplayStarted, 30f))
        {
            throw new InvalidOperationException("the level did not start:\n" + string.Join("\n", Log));
        }
        Engine.Frame();
    }

    public void Run(float seconds)
    {
        Engine.Frames(Mathf.CeilToInt(seconds / Engine.FrameStep));
    }

    // Runs frames until the check holds (at most for the seconds given); whether it held.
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

    // The soldiers in the fight (not parked in the factory's pool).
    public static List<AIHumanBehaviour_Wrapper> Soldiers(bool ally)
    {
        return All<AIHumanBehaviour_Wrapper>().FindAll(h => h.Ally == ally && h.IsAlive && h.transform.position.y < 500f);
    }

    public static string State(Component soldier)
    {
        return soldier.GetComponent<AIHumanStateMachine>().DebugLabel();
    }

    // A shot of the player's (at the collider given, e.g. the head, or at the body).
    // The player presses a button of his HUD and lets it go.
    public void Press(GameInput.Buttons button)
    {
        GameMessenger.Send(GameMessenger.Messages.InputButtonDown, button);
        Engine.Frame();
        GameMessenger.Send(GameMessenger.Messages.InputButtonUp, button);
        Engine.Frame();
    }

    public static HitDescriptor PlayerShot(float damage, Collider collider)
    {
        HitDescriptor hit = new HitDescriptor();
        hit.headShotKoef = 3f;
        hit.damage = damage;
        hit.projectileOwner = WeaponOwner.Player;
        hit.weaponType = WeaponType.RIFLE;
        hit.hitType = WeaponHitType.COMMON;
        hit.colliders = collider != null ? new[] { collider } : new Collider[0];
        hit.position = collider != null ? collider.transform.position : Vector3.zero;
        hit.sourcePosition = PlayerRoot.Position;
        return hit;
    }

    public static void Hit(Component target, HitDescriptor hit)
    {
        target.gameObject.SendMessage("OnHit", hit, SendMessageOptions.DontRequireReceiver);
    }
}
