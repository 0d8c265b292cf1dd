/*
 * Shooting effect that activates its object on Play and deactivates it in Update once no particle
 * system is both playing and alive.
 */
using UnityEngine;

public class WeaponShootingEffect : WeaponSimpleVisualEffect {
    protected Transform _parent;

    /// <summary>
    /// Copies the parent's world pose once, at bind time.
    /// </summary>
    public override void BindTo(Transform parent) {
        transform.parent = parent;
        transform.position = parent.position;
        transform.rotation = parent.rotation;
    }

    public override void Play() {
        gameObject.SetActive(true);
        // Snaps to _parent only when that field has been set.
        if (_parent != null) {
            transform.position = _parent.position;
            transform.rotation = _parent.rotation;
        }

        base.Play();
    }

    public void Update() {
        bool flag = false;
        foreach (ParticleSystem particleSystem in _particleSystems)
            if (particleSystem.isPlaying && particleSystem.IsAlive())
                flag = true;
        // With no particle systems this deactivates on the first Update. While inactive, Update
        // does not run again until Play reactivates the object.
        if (!flag) gameObject.SetActive(false);
    }
}
