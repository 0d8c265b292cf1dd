using System.Collections;
using UnityEngine;

/// <summary>
/// An explosive round (StationaryGunMaxon fires it): it flies from the fire dummy to the first thing along the shot
/// (or to the point aimed at), leaving a bullet trail, and blows up there as ExplosionObject when its trail arrives.
/// </summary>
public class AirStrikeBullet : BulletBase
{
    public Explosion ExplosionObject;

    public void Fire(WeaponDataProjectileLaunchParameters launchParameters)
    {
        _timeLife = TimeLife;

        int layerMask = ShotLayerMask(launchParameters);

        Vector3 target = launchParameters.EndPosition;
        Ray ray = new Ray(launchParameters.StartPosition, launchParameters.EndPosition - launchParameters.StartPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, layerMask);
        RaycastHit hit;
        if (hits.Length > 0 && Utils.ClosestRayCastHit(ray.origin, hits, false, out hit))
        {
            target = hit.point;
        }

        float length = (target - launchParameters.FirePosition).magnitude;
        CreateBulletTrail(launchParameters.FirePosition, target, length, launchParameters, ref _timeLife);

        StartCoroutine(BlowUpOnArrival(target, launchParameters, _timeLife));
    }

    private IEnumerator BlowUpOnArrival(Vector3 target, ProjectileLaunchParameters launchParameters, float time)
    {
        yield return new WaitForSeconds(time);

        transform.position = target;
        if (ExplosionObject != null)
        {
            Explosion explosion = MainSingleton.ProjectileFactory.GetInstanceByPrefab(ExplosionObject, target, Quaternion.identity) as Explosion;
            if (explosion != null)
            {
                explosion.Fire(launchParameters);
            }
        }
        Kill();
    }
}
