using UnityEngine;

/// <summary>
/// A lasting effect of a hit on an enemy (burning, stun): it plays for a while, ticking UpdatePlaying each frame,
/// then stops. A plain BaseAffector (a turret's hits) does nothing.
/// </summary>
public class BaseAffector : MonoBehaviour
{
    protected AIBehaviour _aiBehaviour;
    protected IAdditionalData _additionalData;

    private bool _playing;
    private float _timeLeft;

    public virtual AffectorType affectorType
    {
        get { return AffectorType.NONE; }
    }

    public virtual void Init(AIBehaviour aiBehaviour, IAdditionalData addData, HitDescriptor hitDescriptor)
    {
        _aiBehaviour = aiBehaviour;
        _additionalData = addData;
    }

    public virtual void Fire()
    {
    }

    // a new hit of the same kind while the affector is on
    public virtual void Reset()
    {
        Fire();
    }

    public bool IsAffectorPlay()
    {
        return _playing;
    }

    protected void StartAffector(float duration)
    {
        _timeLeft = duration;
        _playing = true;
    }

    public virtual void StopAffector()
    {
        _playing = false;
        _timeLeft = 0f;
    }

    public virtual void UpdatePlaying()
    {
    }

    protected virtual void Update()
    {
        if (!_playing)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f)
        {
            StopAffector();
            return;
        }

        UpdatePlaying();
    }
}
