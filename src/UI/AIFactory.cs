/*
 * Pools enemy AI instances by enemy ID and builds new ones from AIConfiguration when no pooled
 * instance fits. Spawn looks first in the shared list from GlobalFreeList, then in this factory's
 * mission list, and only then builds an instance. Free puts an instance back into whichever list
 * its FromGlobalList flag names. PrefetchRequest tops up the mission list so later spawns of that
 * ID need no build. CreateInstance picks a prefab by the kind of parameters held for the ID, tunes
 * the cached prefab, instantiates it and suffixes the clone's name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AIFactory : SingletonMonoBehaviour<AIFactory>
{
    /// <summary>
    /// Counts spawns that had to build a new instance; PrefetchRequestImpl resets it and SpawnImpl
    /// increments it.
    /// </summary>
    int _spawnedNotFromPool = 0;

    /// <summary>
    /// Fetched from GlobalFreeList.GetList() on each access rather than stored in this object.
    /// </summary>
    List<AIBehaviour> _globalFreeList
    {
        get
        {
            return GlobalFreeList.GetList();
        }
    }

    /// <summary>
    /// Holds instances prefetched by this factory and those freed with FromGlobalList false.
    /// </summary>
    List<AIBehaviour> _missionFreeList = new List<AIBehaviour>();
    /// <summary>
    /// Caches loaded prefabs by asset path so repeat builds skip ResourcesManager.Load.
    /// </summary>
    Dictionary<string, GameObject> _gameObjectsByPath = new Dictionary<string, GameObject>();

    public static void PrefetchRequest(string enemyID, int count)
    {
        Instance.PrefetchRequestImpl(enemyID, count);
    }

    /// <summary>
    /// A name matches when it contains enemyID and "(Clone)" starts right after enemyID's length:
    /// for ID "Tank1", "Tank1(Clone)123" matches (IndexOf 5 equals length 5) but "Tank10(Clone)"
    /// does not (IndexOf 6).
    /// </summary>
    private static bool MatchesRequest(AIBehaviour beh, string enemyID)
    {
        return beh.name.Contains(enemyID) && beh.name.IndexOf("(Clone)") == enemyID.Length;
    }

    /// <summary>
    /// Only the global list is counted, so asking for 3 when 1 match is free there builds 2 into
    /// the mission list; mission-list entries are not counted, and a null build is dropped.
    /// </summary>
    private void PrefetchRequestImpl(string enemyID, int count)
    {
        _spawnedNotFromPool = 0;
        List<AIBehaviour> freeEnemies = _globalFreeList.FindAll((beh) => MatchesRequest(beh, enemyID));
        int missingCount = count - freeEnemies.Count;
        if (missingCount > 0)
        {
            for (int i = 0; i < missingCount; i++)
            {
                AIBehaviour enemy = CreateInstance(enemyID);
                if (enemy != null)
                {
                    _missionFreeList.Add(enemy);
                }
            }
        }
    }

    public static string DebugString()
    {
        string result = string.Empty;
        return result;
    }

    public new static AIBehaviour Spawn(string enemyID)
    {
        return Instance.SpawnImpl(enemyID);
    }
    /// <summary>
    /// FromGlobalList records where the instance came from, so Free returns it to the same list.
    /// </summary>
    public AIBehaviour SpawnImpl(string enemyID)
    {
        AIBehaviour enemy = _globalFreeList.Find((beh) => MatchesRequest(beh, enemyID));
        if (enemy)
        {
            enemy.FromGlobalList = true;
            _globalFreeList.Remove(enemy);
        }
        else if (!enemy)
        {
            enemy = _missionFreeList.Find((beh) => MatchesRequest(beh, enemyID));
            if (enemy)
            {
                enemy.FromGlobalList = false;
                _missionFreeList.Remove(enemy);
            }
        }
        // Reached when neither list holds a match; FromGlobalList is not set on an instance built
        // here.
        if (!enemy)
        {
            Debug.LogWarning("spawnedNotFromPool " + enemyID);
            enemy = CreateInstance(enemyID);
            _spawnedNotFromPool++;
        }

        if (enemy == null)
        {
            return null;
        }

        return enemy;
    }

    string GetPathToUnlodableContent(string name)
    {
        return "Assets/Resources/Prefabs/" + name + ".prefab";
    }

    /// <summary>
    /// A null load is stored too, so later calls with that path return the cached null without
    /// retrying.
    /// </summary>
    GameObject GetGameObjectByPath(string path)
    {
        GameObject result = null;

        if (!_gameObjectsByPath.TryGetValue(path, out result))
        {
            result = ResourcesManager.Load<GameObject>(path);
            _gameObjectsByPath.Add(path, result);
        }

        return result;
    }

    /// <summary>
    /// Seats the loaded model at the slot's local origin with no rotation; does nothing if the slot
    /// or ID is empty, the slot is not found under parent, or the load fails.
    /// </summary>
    void AttachUpgrade(string slot, Transform parent, string upgradeId)
    {
        if (string.IsNullOrEmpty(slot) || string.IsNullOrEmpty(upgradeId))
        {
            return;
        }

        Transform slotTransform = Utils.FindTransformRecursive(parent, slot);
        if (slotTransform == null)
        {
            return;
        }

        string modelPath = "Vehicles_upgrades/" + upgradeId + ".fbx";
        GameObject model = ResourcesManager.LoadAndInstantiateAsset<GameObject>(modelPath);
        if (model == null)
        {
            return;
        }

        GameObject upgradeObject = model as GameObject;
        upgradeObject.transform.parent = slotTransform;
        upgradeObject.transform.localPosition = Vector3.zero;
        upgradeObject.transform.localRotation = Quaternion.identity;
    }
    /// <summary>
    /// Returns null for an empty ID, an ID with no human, vehicle or airplane parameters, or an
    /// instance lacking AIBehaviour.
    /// </summary>
    AIBehaviour CreateInstance(string enemyID)
    {
        GameObject result = null;

        if (!string.IsNullOrEmpty(enemyID))
        {
            AIHumanParameters humanParameters = Singleton<AIConfiguration>.Instance.GetHumanParameters(enemyID);
            VehicleParameters vehicleParameters = Singleton<AIConfiguration>.Instance.GetVehicleParameters(enemyID);
            AIAirPlaneParameters air = Singleton<AIConfiguration>.Instance.GetAirPlaneParameters(enemyID);
            if (humanParameters != null || vehicleParameters != null || air!=null)
            {
                if (air!=null)
                {
                    // Tuning goes onto the cached prefab before cloning, so the clone carries this
                    // ID's settings; because the prefab is shared through the cache, it is retuned
                    // on each build.
                    GameObject loaded = GetGameObjectByPath(GetPathToUnlodableContent(air.Class));
                    Singleton<AIConfiguration>.Instance.TuneAIAirPlaneParameters(loaded,enemyID);
                    result = UnityEngine.Object.Instantiate(loaded) as GameObject;
                }
                // The airplane check is separate, so when human parameters also exist, result
                // becomes the human instance; human takes precedence over vehicle.
                if (humanParameters != null)
                {
                    GameObject loaded = GetGameObjectByPath(GetPathToUnlodableContent(enemyID.Contains("Ally") ? "DefaultAlly" : "DefaultHuman"));

                    Singleton<AIConfiguration>.Instance.TuneAIHumanByParameters(loaded, enemyID);
                    result = UnityEngine.Object.Instantiate(loaded) as GameObject;
                }
                else if (vehicleParameters != null)
                {
                    // Destruction IDs get an empty root named after the model, with a model clone
                    // parented at its local origin; tuning is applied to the root.
                    if (Singleton<AIConfiguration>.Instance.DestructionIDs.Contains(enemyID))
                    {
                        GameObject loaded = GetGameObjectByPath(vehicleParameters.ModelParameters.ModelPath);
                        result = new GameObject(loaded.name);
                        loaded = UnityEngine.Object.Instantiate(loaded) as GameObject;
                        loaded.transform.parent = result.transform;
                        loaded.transform.localPosition = Vector3.zero;

                        Singleton<AIConfiguration>.Instance.TuneDestructionByParameters(result, enemyID);
                    }
                    else
                    {
                        GameObject loaded = GetGameObjectByPath(GetPathToUnlodableContent("DefaultVehicle"));
                        Singleton<AIConfiguration>.Instance.TuneVehicleByParameters(loaded, enemyID);
                        result = (GameObject)UnityEngine.Object.Instantiate(loaded);
                        VehicleParameters vp = Singleton<AIConfiguration>.Instance.GetVehicleParameters(enemyID);

                        if (result.GetComponent<AITankModel>())
                        {
                            result.GetComponent<AITankModel>().vehicleModelParameters = vp.ModelParameters;
                            result.GetComponent<AITankModel>().InitByParameters();
                        }
                        if (result.GetComponent<AITankBehaviour_Wrapper>())
                        {
                            result.GetComponent<AITankBehaviour_Wrapper>().vehicleParameters = vp.BehaviourParameters.Clone();
                            result.GetComponent<AITankBehaviour_Wrapper>().InitByParameters();
                        }
                        if (result.GetComponent<GunTankWeaponBehaviour>())
                        {
                            result.GetComponent<GunTankWeaponBehaviour>().vehicleParameters = vp.GunWeaponParameters;
                        }
                        if (result.GetComponent<MachineGunTankWeaponBehaviour>())
                        {
                            result.GetComponent<MachineGunTankWeaponBehaviour>().vehicleParameters = vp.MachineGunWeaponParameters;
                        }

                        GunTankWeaponBehaviour gunWeapon = result.GetComponent<GunTankWeaponBehaviour>();
                        if (gunWeapon.WeaponOwner == WeaponOwner.EnemyTank) Destroy(gunWeapon);

                        MachineGunTankWeaponBehaviour machineGunWeapon = result.GetComponent<MachineGunTankWeaponBehaviour>();
                        if (machineGunWeapon.WeaponOwner == WeaponOwner.EnemyTank) Destroy(machineGunWeapon);

                        // Each of the five slots gets an upgrade only if vp names one and the slot
                        // exists in the hierarchy.
                        AttachUpgrade("upgrade_slot_top", result.transform, vp.UpgradeSlotTop);
                        AttachUpgrade("upgrade_slot_front", result.transform, vp.UpgradeSlotFront);
                        AttachUpgrade("upgrade_slot_back", result.transform, vp.UpgradeSlotBack);
                        AttachUpgrade("upgrade_slot_left", result.transform, vp.UpgradeSlotLeft);
                        AttachUpgrade("upgrade_slot_right", result.transform, vp.UpgradeSlotRight);
                    }
                }
            }
        }

        if (result)
        {
            AIBehaviour behaviour = result.GetComponent<AIBehaviour>();
            if (behaviour != null)
            {
                // The hash suffix makes instance names differ and comes after "(Clone)", so the
                // position MatchesRequest checks is unchanged.
                behaviour.name += behaviour.GetHashCode();
            }

            return behaviour;
        }
        return null;
    }

    public static void Free(AIBehaviour beh)
    {
        if (beh.FromGlobalList)
        {
            Instance._globalFreeList.Add(beh);
        }
        else
        {
            Instance._missionFreeList.Add(beh);
        }
    }
}
