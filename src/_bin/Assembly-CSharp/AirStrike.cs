using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The air strike powerup at work (PowerupAirStrike.Execute makes it): after the planes' approach it bombs each
/// living enemy of the current blocking, soldiers and tanks, with Damage as the player's explosion, and is gone.
/// </summary>
public class AirStrike : MonoBehaviour
{
    public const float APPROACH_TIME = 1.5f;

    public float Damage;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(APPROACH_TIME);
        Strike();
        Destroy(gameObject);
    }

    private void Strike()
    {
        IBlocking blocking = LevelRoot.CurrentBlocking;
        if (blocking == null || blocking.Hivemind == null)
        {
            return;
        }

        // the hivemind's lists shrink as enemies die: take the targets first
        List<AIBehaviour> targets = new List<AIBehaviour>();
        foreach (AIBehaviour human in blocking.Hivemind.AllLivingHumans)
        {
            if (!human.Ally)
            {
                targets.Add(human);
            }
        }
        foreach (AIBehaviour tank in blocking.Hivemind.AllLivingTanks)
        {
            if (!tank.Ally)
            {
                targets.Add(tank);
            }
        }

        for (int i = 0; i < targets.Count; i++)
        {
            Vector3 position = targets[i].transform.position;

            HitDescriptor hitDescriptor = new HitDescriptor();
            hitDescriptor.damage = Damage;
            hitDescriptor.explosion = true;
            hitDescriptor.explosionPosition = position;
            hitDescriptor.position = position;
            hitDescriptor.sourcePosition = position;
            hitDescriptor.projectileOwner = WeaponOwner.Player;
            hitDescriptor.weaponType = WeaponType.AIR_STRIKE;
            targets[i].gameObject.SendMessage("OnHit", hitDescriptor, SendMessageOptions.DontRequireReceiver);

            if (SingletonMonoBehaviour<EffectsRoot>.Exists)
            {
                EffectsRoot.PlayExplosion(EffectsRoot.ExplosionType.AirStrike, position, false);
            }
        }
    }
}
