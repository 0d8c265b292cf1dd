/*
 * A tree node that owns spawn objects and starts them with per-spawner enemy lists from
 * GetEnemySettings, which the base returns as null, so the base node spawns nothing. Externals
 * named target* are parsed into specialParams, one entry per separated value. With prespawn set,
 * Prespawn runs RestartSpawners early in prespawn mode and marks the node. The following Activate
 * then only activates the prespawned objects instead of restarting. Terminate stops every spawn
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ANode_BaseSpawner : ANode_BaseSpawnsOwner
{
    /// <summary>
    /// When true, Prespawn starts the spawners ahead of activation.
    /// </summary>
    public bool prespawn;
    /// <summary>
    /// Set by Prespawn and cleared by the next Activate, so only one activation uses the prespawned
    /// objects.
    /// </summary>
    bool _prespawned;

    /// <summary>
    /// Entry j gathers the j-th value of each target external.
    /// </summary>
    public List<SpecialParams> specialParams = new List<SpecialParams>();

    public override void Activate()
    {
        if (!_prespawned)
        {
            UseExternals();
            RestartSpawners(LevelRoot.CurrentBlocking, false, false);
        }
        else
        {
            _prespawned = false;
            ActivatePrespawnedObject();
        }
    }

    public virtual List<List<EnemySetting>> GetEnemySettings()
    {
        return null;
    }

    public override void Init()
    {
        base.Init();

        AddExternalIfNotExist("targetNameIDs");
        AddExternalIfNotExist("targetTypes");
        AddExternalIfNotExist("targetCounts");
        AddExternalIfNotExist("targetBodyParts");
    }

    /// <summary>
    /// Each of the four keys resizes specialParams to its value count and writes one field per
    /// entry, so "Head, Body" for targetBodyParts leaves two entries. Values for the enum keys must
    /// be member names, since Enum.Parse is used.
    /// </summary>
    protected override void SetExternalValue(string key, string value)
    {
        var strValues = Util.Split(value, new string[] {" ", ",", ";", ", "});

        if (key == "targetBodyParts")
        {
            Utils.ResizeList<SpecialParams>(specialParams, strValues.Length, false);
            for (var j = 0; j < specialParams.Count && j < strValues.Length; ++j)
            {
                var parsedEnum = Enum.Parse(typeof(PartOfBodyWoundedType), strValues[j]);
                if (parsedEnum.GetType() != typeof (PartOfBodyWoundedType))
                {
                    continue;
                }
                specialParams[j].partOfBodyWoundedType = (PartOfBodyWoundedType)(int)parsedEnum;
            }
        }
        if (key == "targetCounts")
        {
            Utils.ResizeList<SpecialParams>(specialParams, strValues.Length, false);
            for (var j = 0; j < specialParams.Count && j < strValues.Length; ++j)
            {
                // A value that does not parse leaves targetCount at 0.
                int.TryParse(strValues[j], out specialParams[j].targetCount);
            }
        }
        if (key == "targetNameIDs")
        {
            Utils.ResizeList<SpecialParams>(specialParams, strValues.Length);
            for (var j = 0; j < specialParams.Count && j < strValues.Length; ++j)
            {
                specialParams[j].targetNameID = strValues[j];
            }
        }
        if (key == "targetTypes")
        {
            Utils.ResizeList<SpecialParams>(specialParams, strValues.Length, false);
            for (var j = 0; j < specialParams.Count && j < strValues.Length; ++j)
            {
                specialParams[j].targetType = (EnemyTargetType) (int) Enum.Parse(typeof (EnemyTargetType), strValues[j]);
            }
        }
    }

    /// <summary>
    /// Each spawn object is stopped with nextWave false.
    /// </summary>
    public override void Terminate()
    {
        for (var i = 0; i < _spawnObjects.Count; i++)
        {
            _spawnObjects[i].StopSpawner(false);
        }
    }

    /// <summary>
    /// Flattens the per-spawner lists in order; with no settings an empty list is returned.
    /// </summary>
    public virtual List<EnemySetting> GetAllEnemySettings()
    {
        List<EnemySetting> result = new List<EnemySetting>();
        var eSettings = GetEnemySettings();
        if (eSettings == null)
            return result;
        for (int i = 0; i < eSettings.Count; i++)
        {
            for (int j = 0; j < eSettings[i].Count; j++)
            {
                result.Add(eSettings[i][j]);
            }

        }

        return result;
    }

    /// <summary>
    /// Spawn object i gets enSettings[i], and objects past the end of enSettings are skipped.
    /// Outside nextWave, an enabled object is replaced by a clone at the same position and
    /// rotation, registered in the blocking's storage, and then stopped before its enemies are set
    /// and it is started. Disabled objects are given enemies and started without being cloned or
    /// stopped.
    /// </summary>
    protected virtual void RestartSpawners(IBlocking blocking, bool nextWave, bool pspawn)
    {
        List<List<EnemySetting>> enSettings = GetEnemySettings();
        if (enSettings == null)
            return;

        for (int i = 0; i < _spawnObjects.Count; i++)
        {
            if (i >= enSettings.Count)
                continue;

            if (_spawnObjects[i].enabled)
            {
                if (!nextWave)
                {
                    _spawnObjects[i] = (AISpawnObject)Instantiate(_spawnObjects[i], _spawnObjects[i].transform.position,
                        _spawnObjects[i].transform.rotation);
                    _spawnObjects[i].OnCreateOnRestartSpawners();
                    OnSpawnObjectsChanged();
                    ((Blocking) LevelRoot.CurrentBlocking).AddToStorage(_spawnObjects[i].gameObject);
                }
                _spawnObjects[i].StopSpawner(nextWave);
            }

            _spawnObjects[i].SetEnemies(enSettings[i]);

            // pspawn is passed on so the spawner can start in prespawn mode.
            _spawnObjects[i].StartSpawner(blocking, pspawn);
        }
    }

    public void Prespawn(IBlocking blocking)
    {
        if (prespawn)
        {
            _prespawned = true;
            RestartSpawners(blocking, false, true);
        }
    }

    /// <summary>
    /// Every AISpawnObject component on each spawner's game object activates its prespawned
    /// objects.
    /// </summary>
    void ActivatePrespawnedObject()
    {
        for (int i = 0; i < _spawnObjects.Count; i++)
        {
            foreach (var item in _spawnObjects[i].GetComponents<AISpawnObject>())
            {
                item.ActivatePrespawnedObjects();
            }
        }
    }

    public virtual bool NeedSpawnEnemies()
    {
        return false;
    }
}
