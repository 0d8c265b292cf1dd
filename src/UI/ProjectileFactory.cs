/*
 * Pools projectile instances by name under this component and caches their prefabs by path.
 * GetInstanceByPathOrPrefab reuses a parked instance whose name matches the request, otherwise it
 * clones the prefab. ParkProjectile deactivates an instance and returns it to the pool. Awake
 * parks one each of rocket, shell and grenade in advance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ProjectileFactory : MonoBehaviour
{
    // Simple factory with prefetching

    List<string> _pathes = new List<string>();
    /// <summary>
    /// _pathes and _models are parallel: a path's index in _pathes is its prefab's index in
    /// _models.
    /// </summary>
    List<Projectile> _models = new List<Projectile>();
    List<Projectile> _freeList = new List<Projectile>();

    void Awake()
    {
        Prefetch("Shared/Projectiles/Prefabs/EnemyRocket.prefab",1);
        Prefetch("Shared/Projectiles/Prefabs/EnemyShell.prefab", 1);
        Prefetch("Shared/Projectiles/Prefabs/Grenade.prefab", 1);
    }

    /// <summary>
    /// Each instance is parked straight away; ParkProjectile ignores a null instance.
    /// </summary>
    void Prefetch(string path, int count)
    {
        List<Projectile> spawnedProjectiles = new List<Projectile>();
        for (int i = 0; i < count; i++)
        {
            spawnedProjectiles.Add( GetInstanceByPathOrPrefab(path, null));
            ParkProjectile(spawnedProjectiles[i]);
        } 
    }
    public Projectile GetModelByPath(string path)
    {
        Projectile result = null;
        int index = _pathes.IndexOf(path);
        if (index >= 0)
        {
            if (index < _models.Count)
            {
                result = _models[index];
            }
        }
        else
        {
            // A load without a Projectile component is not cached, so it is tried again on the
            // next call.
            Projectile model = ResourcesManager.Load<GameObject>(path).GetComponent<Projectile>();
            if (model)
            {
                _pathes.Add(path);
                _models.Add(model);
                result = model;
            }
            else
            {
                result = null;
            }
        }
        return result;
    }
    private Projectile GetInstanceByPathOrPrefab(string path, Projectile prefab)
    {
        // The pool key is the file name, so "Shared/Projectiles/Prefabs/Grenade.prefab" gives
        // "Grenade"; a prefab-only request uses the prefab's name, and with neither the key is
        // "unknown".
        string id = string.IsNullOrEmpty(path) ?(prefab!=null?prefab.name:"unknown") : Path.GetFileNameWithoutExtension(path);
        Projectile result = _freeList.Find((p) => p.name == id);
        if (result != null)
        {
            result.gameObject.SetActive(true);
            _freeList.Remove(result);
        }
        else
        {
            if (prefab == null && !string.IsNullOrEmpty(path))
            {
                prefab = GetModelByPath(path);
            }
            if (prefab != null)
            {
                result = UnityEngine.Object.Instantiate(prefab) as Projectile;
                result.transform.parent = transform;
                // Naming the clone after the key lets the free-list search above find it once it
                // is parked.
                result.name = id;
            }
           
        }
        return result;
    }
    private Projectile GetInstanceByPathOrPrefab(string path, Projectile prefab,Vector3 pos, Quaternion rot)
    {
        Projectile result = GetInstanceByPathOrPrefab(path, prefab);
        if (result != null)
        {
            result.transform.position = pos;
            result.transform.rotation = rot;
        }
        return result;
    }
    public Projectile GetInstanceByPath(string path)
    {
        return GetInstanceByPathOrPrefab(path, null);
    }
    public Projectile GetInstanceByPath(string path,Vector3 pos,Quaternion rot)
    {
        return GetInstanceByPathOrPrefab(path,null, pos, rot);
    }
    public Projectile GetInstanceByPrefab(Projectile prefab, Vector3 pos, Quaternion rot)
    {
        return GetInstanceByPathOrPrefab(null, prefab, pos, rot);
    }

    public Grenade CreateGrenade()
    {
        Projectile projectile = GetInstanceByPath("Shared/Projectiles/Prefabs/Grenade.prefab");

        // The same pooled grenade object serves both kinds, so a ControlledGrenade added by
        // CreateControlledGrenade is switched off again here.
        ControlledGrenade controlled = projectile.GetComponent<ControlledGrenade>();
        if (controlled) controlled.enabled = false;

        Grenade grenade = projectile.GetComponent<Grenade>();
        grenade.enabled = true;

        return grenade;
    }

    public ControlledGrenade CreateControlledGrenade()
    {
        Projectile projectile = GetInstanceByPath("Shared/Projectiles/Prefabs/Grenade.prefab");

        // Adds ControlledGrenade on first use and disables Grenade so only the controlled
        // behaviour runs.
        ControlledGrenade controlled = projectile.gameObject.GetOrAddComponent<ControlledGrenade>();
        controlled.enabled = true;

        Grenade grenade = projectile.GetComponent<Grenade>();
        grenade.enabled = false;

        return controlled;
    }

    public void ParkProjectile(Projectile projectile)
    {
        if (projectile == null)
        {
            return;
        }
        projectile.gameObject.SetActive(false);
        // The Contains check keeps a projectile parked twice from appearing twice in the pool.
        if (!_freeList.Contains(projectile))
        {
            _freeList.Add(projectile);
        }
        projectile.transform.parent = transform;
    }

    public string DebugString()
    {
        return "projectiles:" + _freeList.Count;
    }
}
