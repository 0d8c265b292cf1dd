using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the bullet trails: per trail name a pool of trail objects (3D/Effects/weapons/&lt;name&gt;), each flying from
/// the gun through its middle point to its end and then going back to the pool.
/// </summary>
public class TrailsCacher : SingletonMonoBehaviour<TrailsCacher>
{
    private const string TRAILS_FOLDER = "3D/Effects/weapons/";

    public float TrailSpeed = 300f;

    private class FlyingTrail
    {
        public GameObject Trail;
        public string Name;
        public Vector3[] Points;
        public int Segment;
    }

    private readonly Dictionary<string, List<GameObject>> _free = new Dictionary<string, List<GameObject>>();
    private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    private readonly List<FlyingTrail> _flying = new List<FlyingTrail>();

    public int FlyingCount
    {
        get { return _flying.Count; }
    }

    public GameObject Launch(BulletTrailFactory.BulletTrailRequest request)
    {
        GameObject trail = Take(request.Name);
        trail.transform.position = request.StartPoint;
        Vector3 direction = request.EndPoint - request.StartPoint;
        if (direction.sqrMagnitude > 0f)
        {
            trail.transform.rotation = Quaternion.LookRotation(direction);
        }
        trail.SetActive(true);
        FlyingTrail flying = new FlyingTrail();
        flying.Trail = trail;
        flying.Name = request.Name;
        flying.Points = new Vector3[] { request.StartPoint, request.MiddlePoint, request.EndPoint };
        _flying.Add(flying);
        return trail;
    }

    private GameObject Take(string name)
    {
        string key = name ?? string.Empty;
        List<GameObject> pool;
        if (_free.TryGetValue(key, out pool))
        {
            pool.RemoveAll(t => t == null);
            if (pool.Count > 0)
            {
                GameObject cached = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                return cached;
            }
        }
        GameObject prefab;
        if (!_prefabs.TryGetValue(key, out prefab))
        {
            prefab = string.IsNullOrEmpty(name) ? null : Resources.Load<GameObject>(TRAILS_FOLDER + name);
            _prefabs[key] = prefab;
        }
        GameObject trail = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject();
        trail.name = key;
        trail.transform.parent = transform;
        return trail;
    }

    private void Release(FlyingTrail flying)
    {
        if (flying.Trail == null)
        {
            return;
        }
        flying.Trail.SetActive(false);
        List<GameObject> pool;
        if (!_free.TryGetValue(flying.Name ?? string.Empty, out pool))
        {
            pool = new List<GameObject>();
            _free[flying.Name ?? string.Empty] = pool;
        }
        pool.Add(flying.Trail);
    }

    private void Update()
    {
        float step = TrailSpeed * Time.deltaTime;
        for (int i = _flying.Count - 1; i >= 0; i--)
        {
            FlyingTrail flying = _flying[i];
            if (flying.Trail == null)
            {
                _flying.RemoveAt(i);
                continue;
            }
            float left = step;
            Vector3 position = flying.Trail.transform.position;
            while (flying.Segment < flying.Points.Length - 1 && left > 0f)
            {
                Vector3 target = flying.Points[flying.Segment + 1];
                float distance = Vector3.Distance(position, target);
                if (distance <= left)
                {
                    position = target;
                    left -= distance;
                    flying.Segment++;
                }
                else
                {
                    position += (target - position) / distance * left;
                    left = 0f;
                }
            }
            flying.Trail.transform.position = position;
            if (flying.Segment >= flying.Points.Length - 1)
            {
                _flying.RemoveAt(i);
                Release(flying);
            }
        }
    }
}
