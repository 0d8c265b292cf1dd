/*
 * Special shooting effect that fast-forwards its particles when they start, and clears them and
 * points the effect downward when they stop.
 */
using UnityEngine;

public class WeaponSpecialShootingEffect : WeaponSimpleVisualEffect {
    public float FastForwardTime = 10f;

    public override void Play() {
        foreach (ParticleSystem particleSystem in _particleSystems) {
            particleSystem.enableEmission = true;
            if (!particleSystem.isPlaying) {
                // Pre-simulates FastForwardTime seconds so the effect starts out looking
                // established instead of empty.
                particleSystem.Simulate(FastForwardTime);
                particleSystem.Play();
            }
        }
    }

    public override void Stop() {
        foreach (ParticleSystem particleSystem in _particleSystems) {
            particleSystem.Clear();
            particleSystem.Stop();
        }

        // LookRotation(-Vector3.up) points the effect's local forward straight down.
        transform.localRotation = Quaternion.LookRotation(-Vector3.up);
    }
}
