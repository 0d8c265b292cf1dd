/*
 * A blocking component: it is set up from loaded mission data, owns the points, spawners and cover
 * point collections, and runs its action tree. InitByLoadedMissionData wires external variables,
 * objective text, the AIHivemind and per-blocking parameters. Launch prepares fire points and
 * turrets and launches the tree, which Update processes each frame and Stop terminates. Other
 * methods walk the tree to collect elements and enemy settings, prespawn spawners, hide cutscenes,
 * and test whether one AI death would win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;
using WellFired;

public class Blocking : RefsGameplayTreeCreator, IBlocking
{
    public BlockingParams Parameters = new BlockingParams();

    AIHivemind _hivemind;
    string _debugName;
    public BlockingSpawnersController SpawnersController = new BlockingSpawnersController();
    public BlockingPointsController PointsController = new BlockingPointsController();
    public BlockingCoverPoints CoverPoints = new BlockingCoverPoints();

    public BlockingParams GetParameters()
    {
        return Parameters;
    }

    public string GetDebugName()
    {
        return _debugName;
    }

    string _generatedText;
    public string GetGeneratedText()
    {
        return _generatedText;
    }

    public BlockingSpawnersController GetSpawnersController()
    {
        return SpawnersController;
    }

    public AIHivemind Hivemind
    {
        get
        {
            return _hivemind;
        }
    }

    public BlockingPointsController GetPointsController()
    {
        return PointsController;
    }

    /// <summary>
    /// Orders blockings by game object name, usable as a sorting comparison.
    /// </summary>
    public static int CompareStages(Blocking stage1, Blocking stage2)
    {
        return String.Compare(stage1.name, stage2.name);
    }

    /// <summary>
    /// The objective text for this index has its tags filled for this blocking by
    /// MissionTextGenerator, then goes through Utils.GetLocalFormatString with the raw text as
    /// second argument.
    /// </summary>
    public void GenerateText(MissionData loadedMissionData, int idx)
    {
        _generatedText = loadedMissionData.GetObjectiveByBlockingId(idx);
        _generatedText = Utils.GetLocalFormatString( MissionTextGenerator.ReplaceTagsForBlocking(_generatedText, this), _generatedText);
    }

    public void InitByLoadedMissionData(MissionData loadedMissionData, int idx)
    {
        // Child ExternalVariable components and the screenplay variables are all initialised from
        // the same dictionary for this index and name, before ActionTree.UseExternals runs.
        var variables = TreeUtils.GetChildComponents<ExternalVariable>(gameObject).
            ConvertAll(v => (IExternalVariable)v);
        variables.AddRange(_screenplayExternalVariables.ConvertAll(v => (IExternalVariable)v));
        variables.ForEach(e => e.TryInitExternalVariable(loadedMissionData.GetExternalVarsDictionary(idx, name)));

        ActionTree.UseExternals();
        
        GenerateText(loadedMissionData, idx);

        _debugName = name;
        _hivemind = gameObject.AddComponent<AIHivemind>();
        // The last argument tells the hivemind whether this blocking has more than one vantage
        // point.
        _hivemind.Init(PointsController, SpawnersController, loadedMissionData.Hivemind, VantagePoints.Length > 1);

        // For the "Default" mission, Parameters are left as they are.
        if (loadedMissionData.MissionName != "Default")
        {
            // Indexes past the end clamp to the last entry, so with two tagging types and idx 3,
            // entry 1 is used. A null or empty array gives NONE.
            Parameters.TaggingType = loadedMissionData.TaggingTypes != null &&
                                     loadedMissionData.TaggingTypes.Length > 0
                ? loadedMissionData.TaggingTypes[
                    idx < loadedMissionData.TaggingTypes.Length
                        ? idx
                        : loadedMissionData.TaggingTypes.Length - 1]
                : TaggingType.NONE;

            Parameters.WeaponType = loadedMissionData.GetWeaponTypeByBlockingId(idx);

            // Entry idx-1 applies, so blocking 0 always gets ON_PRESTART and blocking 1 uses entry
            // 0; past the end the last entry is used.
            Parameters.PrestartType = loadedMissionData.PrestartTypes != null &&
                                      loadedMissionData.PrestartTypes.Length > 0 && idx != 0
                ? loadedMissionData.PrestartTypes[
                    idx - 1 < loadedMissionData.PrestartTypes.Length
                        ? idx - 1
                        : loadedMissionData.PrestartTypes.Length - 1]
                : PrestartType.ON_PRESTART;
        }
    }

    public VantagePoint[] VantagePoints
    {
        get
        {
            // Builds a new array on each access.
            return PointsController.VantagePoints.ToArray();
        }
    }

    /// <summary>
    /// Needs at least one fire point and at least one vantage point.
    /// </summary>
    public bool HasEnemies()
    {
        return PointsController.FirePoints.Count > 0 && PointsController.HasVantagePoints();
    }

    /// <summary>
    /// Builds new storage wrappers over the controllers' lists on every call.
    /// </summary>
    public override List<IDummiesStorage> GetStorages()
    {
        return new List<IDummiesStorage>
        {
            new DummiesStorage<AIHumanSpawner>(SpawnersController.HumanSpawners),
            new DummiesStorage<AITankSpawner>(SpawnersController.TankSpawners),
            new DummiesStorage<AIDestructionSpawner>(SpawnersController.DestructionSpawns),
            new DummiesStorage<AIGroupAirPlaneSpawner>(SpawnersController.AirPlaneSpawners),
            new DummiesStorage<AIHumanPatrolPoint>(PointsController.PatrolPoints),
            new DummiesStorage<AIHumanFirePoint_Base>(PointsController.FirePoints),
            new DummiesStorage<VantagePoint>(PointsController.VantagePoints),
            new DummiesStorage<CoverPoint>(CoverPoints.CoverPoints),
            new DummiesStorage<AIHumanEscapePoint>(PointsController.EscapePoints)
        };
    }

    /// <summary>
    /// Offers the dummy to every storage through TryAddGameplayRef.
    /// </summary>
    public void AddToStorage(GameObject dummy)
    {
        var storages = GetStorages();
        foreach (var item in storages)
        {
            item.TryAddGameplayRef(dummy);
        }
    }

    public override void SetGizmosVisible(bool filter)
    {
        base.SetGizmosVisible(filter);
    }

    /// <summary>
    /// With selecting, the BlockingsList on the parent selects this blocking and the camera is
    /// centred on it. The hivemind, once created, follows the enabled state.
    /// </summary>
    public void SetEnable(bool enabled, bool withSelecting)
    {
        this.enabled = enabled;
        gameObject.SetActive(enabled);

        if (withSelecting)
        {
            transform.parent.GetComponent<BlockingsList>().SelectBlocking(this);
            TreeVisuals.CenterCamera(this, false);
        }

        if (_hivemind != null)
        {
            _hivemind.enabled = enabled;
        }
    }

    /// <summary>
    /// Conditions are collected first, then nodes, keeping those that cast to T.
    /// </summary>
    public List<T> CollectTreeElements<T>() where T : class
    {
        List<T> elements = new List<T>();
        ActionTree.TraverseConditions(c => { if (c as T != null) elements.Add(c as T); });
        ActionTree.TraverseNodes(n => { if (n as T != null) elements.Add(n as T); });

        return elements;
    }

    /// <summary>
    /// After the settings of every spawner node, one "AllyStandard" setting is appended per ally
    /// fire point.
    /// </summary>
    public List<EnemySetting> CollectEnemies(int blockingId)
    {
        List<EnemySetting> eSettings = new List<EnemySetting>();
        ActionTree.TraverseNodes(a =>
        {
            if (a as ANode_BaseSpawner)
            {
                eSettings.AddRange((a as ANode_BaseSpawner).GetAllEnemySettings());
            }
        });
        var allyFirepoints = GetPointsController().FirePoints.FindAll(fp => fp && fp.Ally);
        for (int i = 0; i < allyFirepoints.Count; i++)
        {
            eSettings.Add(new EnemySetting() {EnemyID = "AllyStandard"});
        }

        return eSettings;
    }

    /// <summary>
    /// Fire points and turrets are prepared even without an action tree. Human spawner nodes with
    /// fire points take ownership of them only after the tree has launched.
    /// </summary>
    public void Launch()
    {
        PointsController.CalculateShootingFirepoints();
        PointsController.CreateTurrets();
        SpawnersController.CalculateShootingFirepoints();
        if (ActionTree == null)
            return;
        BlockingsList.Create();
        ActionTree.SetVisible(true);
        ActionTree.Launch();
        ActionTree.TraverseNodes(a =>
        {
            if (a as ANode_AIHumanSpawnerWithFirePoints)
            {
                (a as ANode_AIHumanSpawnerWithFirePoints).OwnFirePoints();
            }
        });
    }

    public void Stop()
    {
        if (ActionTree == null)
            return;
        ActionTree.Terminate();
    }

    void Update()
    {
        if (ActionTree == null)
            return;
        ActionTree.Process();
    }

    /// <summary>
    /// Requires an action tree; each spawner node prespawns only if its own prespawn flag is set.
    /// </summary>
    public void Prespawn()
    {
        ActionTree.TraverseNodes(a =>
        {
            if (a as ANode_BaseSpawner)
            {
                (a as ANode_BaseSpawner).Prespawn(this);
            }
        });
    }

    public void HideCutscenes()
    {
        ActionTree.TraverseNodes(a =>
        {
            if (a as ANode_uSequencerPlayer)
            {
                (a as ANode_uSequencerPlayer).SetInactive();
            }
        });
    }

    /// <summary>
    /// Trial run: the AI's spawn object saves its context and the AI is forced dead. One traversal
    /// has the tree's elements copy their context, and a second calls FakeCheckCondition. The
    /// result is whether an ANode_Win was fake-activated, taken from the last one visited if there
    /// are several. The spawn object is then given back to the AI and its context loaded. Returns
    /// false when the level is finished, the AI is null, or its spawn object is missing or
    /// disabled.
    /// </summary>
    public bool WillWinBlocking(AIBehaviour aiBehaviour)
    {
        if (WinLoseConditionChecker.IsLevelFinished)
            return false;

        if (aiBehaviour == null)
            return false;

        bool result = false;
        var objHuman = aiBehaviour.SpawnObject as AISpawnObject;
        if (objHuman != null && objHuman.enabled)
        {
            objHuman.SaveContext();
            objHuman.AIDiedForced(aiBehaviour);

            TreeUtils.Traverse(
                ActionTree.GetRootNode(),
                n => { n.CopyContext(); },
                a => { a.CopyContext(); },
                e => { e.CopyContext(); },
                null,
                false);
            TreeUtils.Traverse(
                ActionTree.GetRootNode(),
                null,
                null,
                e => { e.FakeCheckCondition(); },
                null,
                true);

            ActionTree.TraverseNodes(a =>
            {
                if (a is ANode_Win)
                {
                    result = a.IsFakeActivated();
                }
            });

            aiBehaviour.SpawnObject = objHuman;
            objHuman.LoadContext();
        }

        return result;
    }
}
