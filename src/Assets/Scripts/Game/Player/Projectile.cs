/*
 * Base for projectiles. Kill returns the object to the projectile factory when the main singleton
 * exists and sends FinishPeaceTime in every case. PlayMissingPlayerSound plays a near-miss sound
 * when a shot that struck something other than the player or an ally travelled past the player
 * first.
 */
using UnityEngine;

public abstract class Projectile : MonoBehaviour
{
    public virtual void Kill()
    {
        if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
        {
            MainSingleton.ProjectileFactory.ParkProjectile(this);
        }

        GameMessenger.Send(GameMessenger.Messages.FinishPeaceTime);
    }

    protected void PlayMissingPlayerSound(bool rocket, Ray ray, RaycastHit closestHitInfo)
    {
        if (closestHitInfo.collider.gameObject.layer != Const.PlayerLayer
            && closestHitInfo.collider.gameObject.layer != Const.AllyLayer)
        {
            TargetInfo playerInfo = PlayerRoot.PointThatEnemyWillAim();
            // projectLength is the distance along the ray to the point nearest the player's aim
            // point. Squaring it lets it be compared with the squared hit distance. With
            // projection 10 and a hit at 15, 100 < 225, so the sound plays at origin + direction *
            // 10.
            float projectLength = Vector3.Dot(playerInfo.point - ray.origin, ray.direction);
            float hitLength = (closestHitInfo.point - ray.origin).sqrMagnitude;
            if ((projectLength * projectLength) < hitLength)
            {
                MainSingleton.SoundManager.PlaySound(rocket ? SoundManager.SOUND_MISS_PLAYER_HEAVY : SoundManager.SOUND_MISS_PLAYER,
                    ray.origin + ray.direction * projectLength);
            }
        }
    }
}
