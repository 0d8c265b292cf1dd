using UnityEngine;

/// <summary>
/// A shake of the camera, set on an explosion's effect: when the explosion plays, the camera trembles for Duration,
/// fading out, the less the farther the explosion is (none beyond MaxDistance).
/// </summary>
public class CameraShake : MonoBehaviour, ICameraBaseEffect
{
    public float Duration = 0.5f;
    public float Amplitude = 0.1f;
    public float RotationAmplitude = 1f;
    public float MaxDistance = 30f;

    private float _timeLeft;
    private float _strength;
    private bool _enabled = true;
    private Vector3 _offset = Vector3.zero;
    private Quaternion _rotation = Quaternion.identity;

    public void StartCameraShake()
    {
        if (!SingletonMonoBehaviour<CameraRoot>.Exists || Duration <= 0f)
        {
            return;
        }

        float distance = Vector3.Distance(transform.position, SingletonMonoBehaviour<CameraRoot>.Instance.transform.position);
        _strength = MaxDistance > 0f ? Mathf.Clamp01(1f - distance / MaxDistance) : 1f;
        if (_strength <= 0f)
        {
            return;
        }

        if (_timeLeft <= 0f)
        {
            CameraRoot.AddCameraEffect(this);
        }
        _timeLeft = Duration;
    }

    private void Update()
    {
        if (_timeLeft <= 0f)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f)
        {
            StopShake();
            return;
        }

        float fade = _strength * _timeLeft / Duration;
        _offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * Amplitude * fade;
        _rotation = Quaternion.Euler(Random.Range(-1f, 1f) * RotationAmplitude * fade, Random.Range(-1f, 1f) * RotationAmplitude * fade, 0f);
    }

    private void StopShake()
    {
        _timeLeft = 0f;
        _offset = Vector3.zero;
        _rotation = Quaternion.identity;
        CameraRoot.RemoveCameraEffect(this);
    }

    private void OnDisable()
    {
        if (_timeLeft > 0f)
        {
            StopShake();
        }
    }

    public MonoBehaviour GetMonoBehaviour()
    {
        return this;
    }

    public void SetEffectEnable(bool enable)
    {
        _enabled = enable;
    }

    public bool IgnoreDisabled()
    {
        return false;
    }

    public Vector3 GetTransfomOffset()
    {
        return _enabled ? _offset : Vector3.zero;
    }

    public Quaternion GetTransfomRotation()
    {
        return _enabled ? _rotation : Quaternion.identity;
    }
}
