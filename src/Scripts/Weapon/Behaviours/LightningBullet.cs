using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tesla coil's lightning: it strikes the first enemy along the shot and leaps from it to the enemies around
/// (WeaponTeslaData: MaxBounceTargets within BounceRadius, BounceDamagePercent of the damage); each struck enemy gets
/// the tesla data, with which it may be stunned. Once the lightning is on, the coil drains its clip while fire is held.
/// </summary>
public class LightningBullet : BulletBase
{
    private Action<bool> _shootingChanged;

    public void SetDelegateSootingFinish(Action<bool> shootingChanged)
    {
        _shootingChanged = shootingChanged;
    }

    public void Fire(WeaponDataProjectileLaunchParameters launchParameters)
    {
        _timeLife = TimeLife;

        int layerMask = ShotLayerMask(launchParameters);

        WeaponTeslaData teslaData = launchParameters.weaponData != null
            ? launchParameters.weaponData.WeaponData.GetAdditionalWeaponData() as WeaponTeslaData
            : null;
        float damage = launchParameters.GetDamage1() * launchParameters.GetDamageMultiplier();

        Ray ray = new Ray(launchParameters.StartPosition, launchParameters.EndPosition - launchParameters.StartPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, layerMask);
        RaycastHit hit;
        if (hits.Length > 0 && Utils.ClosestRayCastHit(ray.origin, hits, false, out hit))
        {
            Strike(hit.collider, hit.point, damage, launchParameters, teslaData);

            AIBehaviour struck = hit.collider.gameObject.GetComponentInParent<AIBehaviour>();
            if (struck != null && teslaData != null)
            {
                Bounce(struck, damage * teslaData.BounceDamagePercent / 100f, layerMask, launchParameters, teslaData);
            }
        }

        if (_shootingChanged != null)
        {
            _shootingChanged(false);
        }

        StartCoroutine(WaitAndKill(_timeLife));
    }

    private void Bounce(AIBehaviour first, float damage, int layerMask, ProjectileLaunchParameters launchParameters, WeaponTeslaData teslaData)
    {
        List<AIBehaviour> struck = new List<AIBehaviour> { first };
        Collider[] around = Physics.OverlapSphere(first.transform.position, teslaData.BounceRadius, layerMask);
        foreach (Collider collider in around)
        {
            if (struck.Count > teslaData.MaxBounceTargets)
            {
                break;
            }

            AIBehaviour enemy = collider.gameObject.GetComponentInParent<AIBehaviour>();
            if (enemy == null || enemy.Ally || !enemy.IsAlive || struck.Contains(enemy))
            {
                continue;
            }

            struck.Add(enemy);
            Strike(collider, collider.transform.position, damage, launchParameters, teslaData);
        }
    }

    private void Strike(Collider collider, Vector3 point, float damage, ProjectileLaunchParameters launchParameters, WeaponTeslaData teslaData)
    {
        HitDescriptor hitDescriptor = new HitDescriptor();
        hitDescriptor.colliders = new Collider[] { collider };
        hitDescriptor.damage = damage;
        hitDescriptor.position = point;
        hitDescriptor.sourcePosition = launchParameters.FirePosition;
        hitDescriptor.projectileOwner = launchParameters.Owner;
        hitDescriptor.weaponType = launchParameters.WeaponType;
        hitDescriptor.hitType = WeaponHitType.TESLA;
        hitDescriptor.tag = launchParameters.Tag;
        hitDescriptor.weaponId = launchParameters.WeaponId;
        hitDescriptor.additionalData = teslaData;
        BulletHitManager.SendHitDescriptor(launchParameters.GetDamageMultiplier(), launchParameters.GetFireRate(), hitDescriptor);
    }

    private IEnumerator WaitAndKill(float time)
    {
        yield return new WaitForSeconds(time);
        Kill();
    }
}
