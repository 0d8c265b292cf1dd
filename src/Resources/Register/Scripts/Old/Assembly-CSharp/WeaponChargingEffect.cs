/*
 * Charging effect whose Stop also clears the particles already emitted, but only on systems that
 * are playing.
 */
using UnityEngine;

public class WeaponChargingEffect : WeaponSimpleVisualEffect {
    public override void Stop() {
        foreach (ParticleSystem particleSystem in _particleSystems)
            if (particleSystem.isPlaying) {
                particleSystem.Clear();
                particleSystem.Stop();
            }
    }
}
