/// <summary>
/// Delivers a bullet's hit: OnHit(hitDescriptor) goes to each object the bullet hit (once per object).
/// </summary>
public static class BulletHitManager
{
    public static void SendHitDescriptor(float damageMultiplier, float fireRate, HitDescriptor hitDescriptor)
    {
        if (hitDescriptor == null)
        {
            return;
        }

        Utils.DeliverOnHitMessage(hitDescriptor.colliders, hitDescriptor);
    }
}
