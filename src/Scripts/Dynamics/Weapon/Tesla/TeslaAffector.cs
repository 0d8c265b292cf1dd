/*
 * Stuns and damages the AI object it is attached to, and reports the STUN affector type. Init
 * takes per-second damage and duration from WeaponTeslaData. Fire starts the timer and spawns the
 * shock effect with a sound only when the stun is not already running. It always sets the
 * particles looping again. Each frame while playing sends damage via OnHit, and StopAffector ends
 * the particle loops but keeps the effect object.
 */
using UnityEngine;

public class TeslaAffector : BaseEffectAffector
{
    /// <summary>
    /// Comes from StunDamage; it is applied per second and scaled by frame time.
    /// </summary>
    private float _damagePerSecond;
    private WeaponTeslaData _teslaData;
    private HitDescriptor _hitDescriptor = new HitDescriptor();
    
    public override AffectorType affectorType
    {
        get { return AffectorType.STUN; }
    }

    public override void Init(AIBehaviour aiBehaviour, IAdditionalData addData, HitDescriptor hitDescriptor)
    {
        base.Init(aiBehaviour, addData, hitDescriptor);

        if (aiBehaviour != null)
            _parentTransform = aiBehaviour.BurningTransform();

        WeaponTeslaData _data = addData as WeaponTeslaData;
        if (_data == null)
            return;
        
        _teslaData = _data;
        _damagePerSecond = _data.StunDamage;
    }

    public override void Fire()
    {
        // A repeated Fire during a stun does not extend its duration; it only relights the
        // particles.
        if (!IsAffectorPlay())
        {
            StartAffector(_teslaData.StunDuration);
            InstantiateEffect();
        }
        PlayTeslaEffect();
        _hitDescriptor.hitType = WeaponHitType.TESLA_STUN;
    }

    private void InstantiateEffect()
    {
        // Removing the old effect first leaves at most one shock effect tracked on this object.
        if (_effectObject != null)
        {
            Destroy(_effectObject);
            _effectObject = null;
        }
        InstantiateEffect("tesla_human_shock");
        // No effect was created, so no stun sound is played.
        if (_effectObject == null)
        {
            return;
        }

        // Attaching the audio source to the effect object ties the sound to the effect's lifetime.
        AudioSourceWrapper audioSource = _effectObject.AddComponent<AudioSourceWrapper>();
        audioSource.Init(null);
        MainSingleton.SoundManager.PlaySound(audioSource, SoundManager.SOUND_ENEMY_STUN, 0f);
    }

    private void PlayTeslaEffect()
    {
        if (_effectObject != null)
        {
            ParticleSystem[] pArray = _effectObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in pArray)
            {
                // Systems that are already looping and playing are left alone so they do not
                // restart mid-cycle.
                if (p.isStopped || !p.loop)
                {
                    p.loop = true;
                    p.Play();
                }
            }
        }
    }
    
    public override void StopAffector()
    {
        base.StopAffector();
        if (_effectObject != null)
        {
            ParticleSystem[] pArray = _effectObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in pArray)
            {
                // Turning off looping before stopping makes the next PlayTeslaEffect see these
                // systems as stopped and restart them.
                p.loop = false;
                p.Stop();
            }
        }
    }

    public override void UpdatePlaying()
    {
        if (_hitDescriptor != null)
        {
            // For example, StunDamage 30 at deltaTime 0.02 gives 0.6 per frame, about 30 per
            // second of stun.
            _hitDescriptor.damage = _damagePerSecond * Time.deltaTime;
            _parentTransform.SendMessageUpwards("OnHit", _hitDescriptor, SendMessageOptions.DontRequireReceiver);
        }
    }
}
