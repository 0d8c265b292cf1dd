using UnityEngine;

/// <summary>
/// A bullet: it lives a short while after its shot, leaving a trail (BulletTrailFactory) from the gun to what it hit.
/// </summary>
public abstract class BulletBase : Projectile
{
    public float TimeLife = 0.1f;

    public string BulletTrailName;

    // metres a second a trail travels; a long trail keeps its bullet alive until it arrives
    public float BulletTrailSpeed = 300f;

    protected float _timeLife;

    // the shot's layers less its own side's: the player's and allies' shots pass through them, enemies' through enemies
    protected static int ShotLayerMask(ProjectileLaunchParameters launchParameters)
    {
        int layerMask = launchParameters.LayerMask;
        if (launchParameters.Owner == WeaponOwner.Player || launchParameters.Owner == WeaponOwner.Ally)
        {
            return layerMask & ~(1 << Const.PlayerLayer) & ~(1 << Const.AllyLayer);
        }
        return layerMask & ~(1 << Const.EnemyLayer);
    }

    protected void CreateBulletTrail(Vector3 start, Vector3 end, float length, ProjectileLaunchParameters launchParameters, ref float timeLife)
    {
        Vector3 endPoint = start + (end - start).normalized * length;

        if (!string.IsNullOrEmpty(BulletTrailName))
        {
            BulletTrailFactory.BulletTrailRequest request = new BulletTrailFactory.BulletTrailRequest();
            request.StartPoint = start;
            request.MiddlePoint = start;
            request.EndPoint = endPoint;
            request.Name = BulletTrailName;
            BulletTrailFactory.Create(request);
        }

        if (BulletTrailSpeed > 0f)
        {
            timeLife = Mathf.Max(timeLife, length / BulletTrailSpeed);
        }
    }
}
