/*
 * Bomber plane that flies for LengthFlight units and is then counted as escaped, and that pitches
 * its nose over while crashing.
 */
using UnityEngine;

public class AIAirPlaneBomber : AIAirPlaneBase {
    private float _pitchAngle;
    public  float SpeedPitchFallMin = 0.5f;
    public  float SpeedPitchFallMax = 0.8f;
    private float _speedPitchFall  = 0.5f;
    public  float LengthFlight     = 400f;
    /// <summary>
    /// Used as is only when _speed is not positive at Init.
    /// </summary>
    private float timeLife         = 20f;

    protected override void EngineSoundPlay() {
        MainSingleton.SoundManager.PlaySound(audioWrapper,
                                             SoundManager.SOUND_BOMBER_PLANE_ENGINE,
                                             1f);
    }

    protected override void HitSoundPlay() {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_BOMBER_PLANE_HIT,
                                             transform.position);
    }

    protected override void Init() {
        _speedPitchFall = Random.Range(SpeedPitchFallMin, SpeedPitchFallMax);
        // Flight time equals distance divided by speed. For example, 400 / 30 ≈ 13.3 seconds.
        if (_speed > 0f) timeLife = LengthFlight / _speed;
    }

    protected override void UpdateFly(float dt) {
        base.UpdateFly(dt);
        timeLife -= dt;
        if (timeLife < 0f) {
            // An escape sets Escaped, and the base Update then removes the plane without counting
            // it as a kill.
            Escaped      = true;
            _needDestroy = true;
        }
    }

    protected override void UpdateFall() {
        base.UpdateFall();
        // The pitch axis is horizontal and perpendicular to the nose.
        Vector3 axis  = Vector3.Cross(Vector3.up, transform.forward);
        float   angle = _speedPitchFall * Time.deltaTime;
        _pitchAngle += angle;
        // Pitching stops once the pitch angles added up reach 1.2. At 0.5 per second that takes
        // about 2.4 seconds.
        if (_pitchAngle < 1.2f)
            transform.RotateAroundLocal(axis,
                                        angle);
    }
}
