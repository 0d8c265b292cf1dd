/*
 * Moves a particle burst toward the owning object and then starts a currency counter animation.
 * Awake sizes the particle buffer and stops the system; InitRewardAmount stores the start amount
 * and the reward, and Play clears leftover particles and starts emission. In each Update, once the
 * system's duration has passed, the system jumps to the UI target for _targetType and the counter
 * runs from the current amount to the current amount plus the reward. Particles older than
 * _delayBeforeEffect are pulled toward this transform at a speed that grows with time.
 */
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class CustomEarnMoneyParticleSystem : MonoBehaviour
{
    public float _accelerationBack = 100;
    public float _delayBeforeEffect;
    public float _timeLifeEffect;
     float _speedBack;

    private ParticleSystem.Particle[] _particles = null;
    public ParticleSystem _particleSystem;

    public CurrencyType _targetType;

    private MoneyTargetContext _targetContext;
    private bool _wasReplaced;
    private int _rewardAmount;
    private int _currencyAmount;
    
	void Awake ()
    {
        Init();
        _particleSystem.Stop();
	}

    void Start()
    {
        _targetContext = new MoneyTargetContext();
        _wasReplaced = false;
    }

    void Update()
    {
        if (!_particleSystem.isPlaying)
        {
            return;
        }

        int aliveCount = _particleSystem.GetParticles(_particles);

        if (_particles == null)
        {
            return;
        }

        // _wasReplaced limits the jump to the target and the counter animation to once per Play.
        if (_particleSystem.duration <= _particleSystem.time && !_wasReplaced)
        {
            _wasReplaced = true;
            NUIRoot.NUI.GetMoneyTargetContext(_targetType, _targetContext);
            _particleSystem.transform.position = _targetContext.Position;
            _targetContext.AnimationCountText.from = _currencyAmount;
            _targetContext.AnimationCountText.to = _currencyAmount + _rewardAmount;
            _targetContext.AnimationCountText.Play();
        }

        for (int i = 0; i < aliveCount; i++)
        {
            // Age of the particle: startLifetime minus the remaining lifetime.
            float _timeTemp = _particles[i].startLifetime - _particles[i].lifetime;

            if (_timeTemp > _delayBeforeEffect)
            {
                float _timeNow = _timeTemp - _delayBeforeEffect;

                if (_timeNow < _timeLifeEffect)
                {
                    // The step grows linearly after the delay: 0.3 s into the effect, with
                    // acceleration 100 and a scaled delta of 0.02, gives 0.6 units this frame.
                    _speedBack = _timeNow * _accelerationBack*TimeManager.DeltaTimeScaled;

                    // Velocity is zeroed so only this pull moves the particle.
                    _particles[i].velocity = Vector3.zero;

                    float distance = (transform.position - _particles[i].position).magnitude;

                    if (distance > _speedBack)
                    {
                        _particles[i].position += (transform.position - _particles[i].position).normalized * _speedBack;
                    }
                    else
                    {
                        // A particle that would reach or pass the target, or whose effect time has
                        // run out, is parked 600 units along z from this transform instead of
                        // stopping on it.
                        _particles[i].position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 600);
                    }
                }
                else
                {
                    _particles[i].position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 600);
                }
            }
		}
        _particleSystem.SetParticles(_particles, aliveCount);
    }
    
    void Init ()
    {
        // Grows the buffer only when it is smaller than maxParticles, so GetParticles can return
        // every live particle.
        if (_particles == null || _particles.Length < _particleSystem.maxParticles)
        {
            _particles = new ParticleSystem.Particle[_particleSystem.maxParticles];
        }
	}

    public void InitRewardAmount(int currencyAmount, int rewardAmount)
    {
        _currencyAmount = currencyAmount;
        _rewardAmount = rewardAmount;
    }

    public void Play()
    {
        _particleSystem.GetParticles(_particles);
        if (_particles == null)
        {
            return;
        }

        for (int i = 0; i < _particles.Length; i++)
        {
            // Zero remaining lifetime ends every old particle before the new emission starts.
            _particles[i].lifetime = 0;
        }
        _particleSystem.SetParticles(_particles, _particles.Length);

        _particleSystem.transform.localPosition = Vector3.zero;
        _wasReplaced = false;
        _particleSystem.Play();
    }
}
