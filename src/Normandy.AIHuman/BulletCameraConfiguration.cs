/*
 * Tuning asset for the rifle bullet camera, read by RifleBulletCamera through SingletonAsset. Most
 * curves are sampled with the bullet's flight progress from 0 to 1, while the time scale curve is
 * also sampled past 1 during the after-hit phase.
 */
using UnityEngine;

public class BulletCameraConfiguration : ScriptableObject {
    public GameObject BloodSpotDecal;
    /// <summary>
    /// Multiplied by the decal's local X scale to get the half-size of the ground square that is
    /// sampled.
    /// </summary>
    public float BloodSpotProjectionRadius = 5f;
    /// <summary>
    /// Distance the sampling center is moved past the hit point along the bullet's direction.
    /// </summary>
    public float BloodSpotDirectionOffset = 2f;
    /// <summary>
    /// Length of the after-hit phase, measured with TimeManager.DeltaTimeScaled.
    /// </summary>
    public float TimeAfterHit = 3f;
    /// <summary>
    /// Travel time is distance divided by this; 150 units at 300 gives 0.5.
    /// </summary>
    public float BulletSpeed = 300f;
    /// <summary>
    /// Spin per frame is BulletSpeed * Time.deltaTime * this rate, in degrees about the bullet's
    /// local Z.
    /// </summary>
    public float BulletRotateRate = -200f;
    public float StartTransitionTime = 0.25f;
    /// <summary>
    /// Distance from the hit point at which the camera ends its move.
    /// </summary>
    public float CamHitOffset2d = 7.5f;
    public float GameSpeedStart = 0.002f; // For TPP and FPP can be various
    /// <summary>
    /// The sampled value is clamped to 0..1 before it is applied as the time scale.
    /// </summary>
    public AnimationCurve TimeScaleCurve = new AnimationCurve(new[] {
                                                                        new Keyframe(0, 0.002f),
                                                                        new Keyframe(1, 0.1f)
                                                                    });
    public AnimationCurve BulletMovementCurve = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 0.01f),
                                                                            new Keyframe(1, 1f)
                                                                    });
    public AnimationCurve CameraFovCurve = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 12.5f),
                                                                            new Keyframe(1, 12.5f)
                                                                    });
    /// <summary>
    /// Used when the hit point is visible from the end pose; CameraOffsetXCurve2 is used otherwise.
    /// </summary>
    public AnimationCurve CameraOffsetXCurve = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 1.5f),
                                                                            new Keyframe(1, 0f)
                                                                    });
    public AnimationCurve CameraOffsetYCurve = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 0.3f),
                                                                            new Keyframe(1, 0f)
                                                                    });
    public AnimationCurve CameraOffsetZCurve = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 0f),
                                                                            new Keyframe(1, 0.1f)
                                                                    });
    public AnimationCurve CameraOffsetXCurve2 = new AnimationCurve(new[] {
                                                                            new Keyframe(0, 1.5f),
                                                                            new Keyframe(1, 0f)
                                                                        });
}
