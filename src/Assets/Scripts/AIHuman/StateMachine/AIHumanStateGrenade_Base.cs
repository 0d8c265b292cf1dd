/*
 * Builds launch parameters for a grenade held by an AI soldier and fires it. The grenade is either
 * thrown at the player's current vantage point, or at the player's rotation transform when there
 * is no vantage point, or dropped at the thrower's feet. Subclasses own the _grenade instance and
 * must have it created and bound before calling LaunchGrenade. A thrown grenade also delays its
 * blast by the warning time and puts a warning marker on the player's vantage point.
 */
using UnityEngine;
using Normandy;

namespace Normandy.AIHuman
{
    abstract class AIHumanStateGrenade_Base : AIHumanState_Base
    {
        protected ControlledGrenade _grenade;

        protected Vector3 CurrentTargetPosition
        {
            get { return PlayerRoot.CurrentVP != null ? PlayerRoot.CurrentVP.transform.position : PlayerRoot.RotationTransform.position; }
        }

        protected void LaunchGrenade (bool throwGrenade)
        {
            
            Vector3 targetPos = CurrentTargetPosition;
            if(!throwGrenade)
            {
                // A dropped grenade aims 2 units straight below its own position.
                targetPos = _grenade.transform.position+Vector3.down * 2f ;
            }
			
			SerializableProjectileLaunchParameters launchParameters = new SerializableProjectileLaunchParameters();
			launchParameters.StartPosition = _grenade.transform.position;
			// Forcing y small before normalizing gives a nearly horizontal unit vector from the
			// target toward the grenade. For a drop the offset is (0,2,0), which becomes (0,1,0),
			// so EndPosition lands 1.6 units under the grenade.
			Vector3 velocity = _grenade.transform.position - targetPos;
			
			velocity.y = 0.02f;
			velocity.Normalize();
			
			launchParameters.Damage1 = MainSingleton.PlayerData.CurrentWeapon.Type == WeaponType.TANK ? PlayerHelper.Config.EnemyGrenadeDamageToTank : PlayerHelper.Config.EnemyGrenadeDamage;
			launchParameters.Damage2 = MainSingleton.PlayerData.CurrentWeapon.Type == WeaponType.TANK ? PlayerHelper.Config.EnemyGrenadeDamageInCoverToTank : PlayerHelper.Config.EnemyGrenadeDamageInCover;
			
			launchParameters.Range1 = _grenade.Range;
			launchParameters.Range2 = _grenade.Range;
			launchParameters.EndPosition = targetPos + (0.4f * velocity);
			// Dropped grenades count as ally-owned, like grenades thrown by allied soldiers.
			launchParameters.Owner = Beh.Ally || !throwGrenade? WeaponOwner.Ally: WeaponOwner.EnemyHuman;
			launchParameters.PowerExplosion = 30000f;
			launchParameters.PlayerVP = throwGrenade? PlayerRoot.CurrentVP : null;			
			launchParameters.WeaponType = WeaponType.GRENADE;
			
            _grenade.Fire(launchParameters);

			// PlayerVP is set only for thrown grenades, so the panic sound, blast delay and
			// warning marker apply only to them.
			if(launchParameters.PlayerVP != null)
			{				
				MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_GRENADE_ALLY_PANIC);
				_grenade.BlastDelay = PlayerHelper.Config.WarningGrenadeTime;
				PlayerRoot.CurrentVP.AddWarningMarker(new VantagePoint.WarningMarker(WarningMarkerType.GRENADE,
				                                                                     PlayerHelper.Config.WarningGrenadeTime,
				                                                                     PlayerHelper.Config.WarningGrenadeGlowTime));
			}
        }

    }
}
