/*
 * Abstract contract that weapon effects implement for play, stop, emission, visibility and manual
 * stepping. BindTo by default parents the effect with zero local offset and rotation.
 */
using UnityEngine;

public abstract class WeaponVisualEffect : MonoBehaviour {
    public abstract void Play();

    public abstract void ForcePlay();

    public abstract void Simulate(float dt);

    public abstract void Simulate(float dt,
                                  bool  restart);
    public abstract void Stop();

    public abstract void StopEmit();

    public abstract void SetVisible(bool visible);

    public virtual void BindTo(Transform parent) {
        transform.parent         = parent;
        transform.localPosition  = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
