using UnityEngine;

/// <summary>
/// Makes the visible trail of a shot, from the gun through a middle point to what it hit, by the trail's name.
/// </summary>
public static class BulletTrailFactory
{
    public class BulletTrailRequest
    {
        public Vector3 StartPoint;
        public Vector3 MiddlePoint;
        public Vector3 EndPoint;
        public string Name;
    }

    public static GameObject Create(BulletTrailRequest request)
    {
        if (request == null)
        {
            return null;
        }
        if (!SingletonMonoBehaviour<TrailsCacher>.Exists)
        {
            new GameObject("TrailsCacher").AddComponent<TrailsCacher>();
        }
        return SingletonMonoBehaviour<TrailsCacher>.Instance.Launch(request);
    }
}
