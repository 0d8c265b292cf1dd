using UnityEngine;

/// <summary>
/// The kick of a shot on the camera: each shot (AddEffector) throws the view up by a pitch and aside by a yaw between
/// their limits; the kick settles over Duration.
/// </summary>
public class CameraRecoil : MonoBehaviour, ICameraBaseEffect
{
    public float Duration = 0.1f;
    public float PitchMin;
    public float PitchMax;
    public float YawMin;
    public float YawMax;

    private float _pitch;
    private float _yaw;
    private float _timeLeft;
    private bool _enabled = true;

    private void Start()
    {
        CameraRoot.AddCameraEffect(this);
    }

    private void OnDestroy()
    {
        CameraRoot.RemoveCameraEffect(this);
    }

    public void AddEffector()
    {
        _pitch += Random.Range(PitchMin, PitchMax);
        _yaw += Random.Range(YawMin, YawMax) * (Random.value < 0.5f ? -1f : 1f);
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
            _timeLeft = 0f;
            _pitch = 0f;
            _yaw = 0f;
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
        return Vector3.zero;
    }

    public Quaternion GetTransfomRotation()
    {
        if (!_enabled || Duration <= 0f || _timeLeft <= 0f)
        {
            return Quaternion.identity;
        }

        float part = _timeLeft / Duration;
        return Quaternion.Euler(-_pitch * part, _yaw * part, 0f);
    }
}
