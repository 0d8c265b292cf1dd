/*
 * Base weapon effect that caches the particle systems and renderers under its object in Awake.
 * Each command in the WeaponVisualEffect contract is then applied to every cached entry.
 */
using UnityEngine;

public abstract class WeaponSimpleVisualEffect : WeaponVisualEffect {
    protected ParticleSystem[] _particleSystems;
    protected Renderer[]       _renderers;

    private void Awake() {
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
        _renderers = GetComponentsInChildren<Renderer>();
    }

    public override void Play() {
        foreach (ParticleSystem particleSystem in _particleSystems) {
            particleSystem.enableEmission = true;
            // Turns emission back on, then restarts only the systems that are not running, so a
            // system stopped with StopEmit resumes without a restart.
            if (!particleSystem.isPlaying || particleSystem.isStopped || !particleSystem.IsAlive())
                particleSystem.Play();
        }
    }

    public override void ForcePlay() {
        foreach (ParticleSystem particleSystem in _particleSystems) {
            particleSystem.enableEmission = true;
            // Calls Play on every system even if it is already playing.
            particleSystem.Play();
        }
    }

    public override void Stop() {
        foreach (ParticleSystem particleSystem in _particleSystems)
            if (particleSystem.isPlaying)
                particleSystem.Stop();
    }

    public override void StopEmit() {
        foreach (ParticleSystem particleSystem in _particleSystems)
            if (particleSystem.isPlaying)
                particleSystem.enableEmission = false;
    }

    public override void SetVisible(bool visible) {
        foreach (Renderer renderer in _renderers) renderer.enabled = visible;
    }

    public override void Simulate(float dt) { Simulate(dt, false); }

    public override void Simulate(float dt,
                                  bool  restart) {
        // Children are excluded because every child system is already in the array. restart
        // rewinds each one before stepping.
        foreach (ParticleSystem particleSystem in _particleSystems) particleSystem.Simulate(dt, false, restart);
    }
}
