/*
 * Resolves a hitscan shot at the moment it is fired. Fire raycasts along the aim ray, masked
 * against the shooter's own side, and fills a HitDescriptor from the closest hit. It then sends
 * that descriptor to BulletHitManager either immediately or after a bullet camera sequence. It
 * also draws a trail and kills the bullet once the trail's lifetime has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class InstantaneousBullet : BulletBase
{
    private const float DEFAULT_FLY_LENGTH = 50f;
    public bool TraceFromCamera;

    public void Fire(ProjectileLaunchParameters launchParameters)
    {
        _timeLife = TimeLife;
        // A start position that differs from the fire position means the aim ray begins elsewhere
        // than the muzzle, so trails are drawn from FirePosition.
        TraceFromCamera = (launchParameters.StartPosition != launchParameters.FirePosition);
        bool useBulletCamera = false; 
        // Without a hit, the length stays at 50.
        float length = DEFAULT_FLY_LENGTH;
        bool isFly = false;
        Vector3 hitPoint = Vector3.zero;
        Ray ray = new Ray(launchParameters.StartPosition, launchParameters.EndPosition - launchParameters.StartPosition);
        int layerMask = launchParameters.LayerMask;
        if (launchParameters.Owner == WeaponOwner.Player || launchParameters.Owner == WeaponOwner.Ally)
        {
            // XOR toggles the shooter's own-side layer bits, in the same way as the rocket's mask.
            layerMask ^= (1 << (Const.PlayerLayer & 0x1F));
            layerMask ^= (1 << (Const.AllyLayer & 0x1F));
           
        }
        else
        {
            layerMask ^= (1 << (Const.EnemyLayer & 0x1F));
        }
       
        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, layerMask);
        HitDescriptor hitDescriptor = new HitDescriptor();
        RaycastHit hit;
        if (hits.Length > 0 && Utils.ClosestRayCastHit(ray.origin, hits, false, out hit))
        {
            length = (hit.point - ray.origin).magnitude;
            hitDescriptor.colliders = new Collider[]
            {
                hit.collider
            };
            hitDescriptor.headShotKoef = launchParameters.GetHeadShotCoef();
            hitDescriptor.position = hit.point;
            hitDescriptor.normal = hit.normal;
            hitDescriptor.sourcePosition = base.transform.position;
            hitDescriptor.projectileOwner = launchParameters.Owner;
            hitDescriptor.weaponType = launchParameters.WeaponType;
            hitDescriptor.hitType = ((launchParameters.WeaponType == WeaponType.ANTI_TANK) ? WeaponHitType.ANTI_TANK : WeaponHitType.COMMON);
            hitDescriptor.tag = launchParameters.Tag;
            hitDescriptor.weaponId = launchParameters.WeaponId;
            hitDescriptor.killedMessageId = launchParameters.KillMessageId;
            hitDescriptor.needShowKilledMessage = true;
            hitDescriptor.modifier = launchParameters.GetDamageModifier();
            bool bulletCameraAllowed = false;
            bool isLastBlocking = SingletonMonoBehaviour<LevelRoot>.Instance.IsLastBlocking;
            IBlocking currentBlocking = LevelRoot.CurrentBlocking;
            AIBehaviour aIBehaviour = hit.collider.gameObject.GetComponentInParent<AIBehaviour>();
            PlayerModel playerModel = (aIBehaviour != null) ? null : hit.collider.gameObject.GetComponentInParent<PlayerModel>();
            // Tank targets take Damage2 and every other target takes Damage1, each scaled by the
            // multiplier. Example: Damage1 10 with a multiplier of 1.5 gives 15.
            hitDescriptor.damage = ((aIBehaviour is AITankBehaviour_Wrapper || playerModel is PlayerTankModel) ? launchParameters.GetDamage2() : launchParameters.GetDamage1()) * launchParameters.GetDamageMultiplier();
            // The bullet camera is considered only for AI humans, and only in the last blocking, a
            // story mission or an unfinished tutorial. The shot must also be fatal and win the
            // current blocking.
            if (aIBehaviour != null && aIBehaviour is AIHumanBehaviour_Wrapper && (isLastBlocking || SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.Class == MissionClass.STORY || (!TutorialRoot.IsMainCompleted() && GameStatistic.GetValueInt("tutorial_mission_1_complete") == 0)))
            {
                bool willDie = aIBehaviour.WillDead(hitDescriptor);
                if (willDie)
                {
                    bulletCameraAllowed = currentBlocking.WillWinBlocking(aIBehaviour);
                }
            }
            if (DebugRoot.AlwaysEnableBulletCamera)
            {
                bulletCameraAllowed = true;
            }
            // Only the player's rifle and machine-gun shots may trigger the bullet camera, even
            // when the debug flag is set.
            useBulletCamera = (bulletCameraAllowed && launchParameters.Owner == WeaponOwner.Player && (launchParameters.WeaponType == WeaponType.RIFLE || launchParameters.WeaponType == WeaponType.MACHINE_GUN));
            hitDescriptor.bulletCamera = useBulletCamera;
            if (useBulletCamera)
            {
                // With the camera, the hit is delivered from the camera's callback, so damage is
                // applied after the sequence.
                BulletCamera.Create(hitDescriptor, aIBehaviour, delegate
                {
                    BulletHitManager.SendHitDescriptor(launchParameters.GetDamageMultiplier(), launchParameters.GetFireRate(), hitDescriptor);
                });
            }
            else
            {
                GameMessenger.Send(GameMessenger.Messages.BulletCameraDidntStart);
                BulletHitManager.SendHitDescriptor(launchParameters.GetDamageMultiplier(), launchParameters.GetFireRate(), hitDescriptor);
            }
            isFly = true;
            hitPoint = hit.point;
            if (launchParameters.Owner == WeaponOwner.EnemyTank || launchParameters.Owner == WeaponOwner.EnemyHuman)
            {
                PlayMissingPlayerSound(false, ray, hit);
            }
        }
        else
        {
            hitDescriptor.position = ray.origin + ray.direction * length;
        }
        if (!useBulletCamera)
        {
            GameMessenger.Send(GameMessenger.Messages.BulletCameraDidntStart);
            if (!TraceFromCamera)
            {
                // The second argument is one unit along the ray. The trail's extent comes from
                // length.
                CreateBulletTrail(ray.origin, ray.origin + ray.direction, length, launchParameters, ref _timeLife);
            }
            else if (isFly)
            {
                CreateBulletTrail(launchParameters.FirePosition, hitPoint, length, launchParameters, ref _timeLife);
            }
            else
            {
                // On a miss with a separate fire position, the trail runs 50 units from
                // FirePosition. The ray direction is normalized, so length becomes 50.
                Vector3 end = launchParameters.FirePosition + ray.direction * DEFAULT_FLY_LENGTH;
                length = (end - launchParameters.FirePosition).magnitude;
                CreateBulletTrail(launchParameters.FirePosition, end, length, launchParameters, ref _timeLife);
            }
        }
        // CreateBulletTrail receives _timeLife by ref, so the wait uses whatever lifetime the
        // trail set.
        StartCoroutine(WaitAndKill(_timeLife));
    }

    private IEnumerator WaitAndKill(float time)
    {
        yield return new WaitForSeconds(time);
        Kill();
        yield break;
    }

    private void OnDestroy()
    {
        Kill();
    }
}
