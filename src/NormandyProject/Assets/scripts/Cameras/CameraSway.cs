using UnityEngine;

/// <summary>
/// The camera's sway, the breath of the aiming hands: a slow turn on both axes (Player.xml's SwayRate and
/// SwayAmplitude) scaled by Sway, which PlayerRoot sets between the default sway and the weapon's in the scope.
/// </summary>
public class CameraSway : MonoBehaviour, ICameraBaseEffect
{
    private float _time;
    private bool _enabled = true;
    private Quaternion _rotation = Quaternion.identity;

    public float Sway { get; set; }

    public float DefaultSway { get; private set; }

    private void Awake()
    {
        DefaultSway = PlayerHelper.Config.DefaultSway;
        Sway = DefaultSway;
    }

    private void Update()
    {
        _time += Time.deltaTime;

        PlayerConfig config = PlayerHelper.Config;
        float pitch = Mathf.Sin(_time * config.SwayRateY) * config.SwayAmplitudeY * Sway;
        float yaw = Mathf.Sin(_time * config.SwayRateX) * config.SwayAmplitudeX * Sway;
        _rotation = Quaternion.Euler(pitch, yaw, 0f);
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
        return true;
    }

    public Vector3 GetTransfomOffset()
    {
        return Vector3.zero;
    }

    public Quaternion GetTransfomRotation()
    {
        return _enabled ? _rotation : Quaternion.identity;
    }
}
