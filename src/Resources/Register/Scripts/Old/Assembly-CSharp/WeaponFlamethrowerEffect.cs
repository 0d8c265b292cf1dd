/*
 * Flamethrower effect that aims at a point 20 units along the screen-center ray, raised by 0.1,
 * and steps its particles by hand through Simulate. Play subscribes to PlayerModelLateUpdated and
 * loops the systems. Stop clears them at once. StopEmit turns looping off and lets Update keep
 * stepping until no particles remain. The isPlaying flag makes Stop and StopEmit unsubscribe only
 * after a Play.
 */
using UnityEngine;

public class WeaponFlamethrowerEffect : WeaponShootingEffect {
    private bool isPlaying;
    private bool isFinishing;

    public override void Play() {
        if (SingletonMonoBehaviour<CameraRoot>.Exists) {
            Vector3 vector =
                CameraRoot.ScreenCenterRay.origin + CameraRoot.ScreenCenterRay.direction * 20f +
                Vector3.up * 0.1f;
            transform.LookAt(vector);
        }

        // Restarts each system and advances it by one frame, so the flame shows on the first
        // frame.
        Simulate(Time.deltaTime, true);
        isPlaying   = true;
        isFinishing = false;
        foreach (ParticleSystem particleSystem in _particleSystems) particleSystem.loop = true;

        GameMessenger.Subscribe(GameMessenger.Messages.PlayerModelLateUpdated, this);
    }

    public override void Stop() {
        if (!isPlaying) return;
        isPlaying = false;
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerModelLateUpdated, this);
        foreach (ParticleSystem particleSystem in _particleSystems) {
            particleSystem.Clear();
            particleSystem.Stop();
        }
    }

    public override void StopEmit() {
        if (!isPlaying) return;
        isPlaying   = false;
        isFinishing = true;
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerModelLateUpdated, this);
        foreach (ParticleSystem particleSystem in _particleSystems) particleSystem.loop = false;
    }

    /// <summary>
    /// While playing, each late update re-aims the flame at the camera's current center and
    /// advances the particles by one frame.
    /// </summary>
    private void OnPlayerModelLateUpdated() {
        if (!isPlaying) return;
        Vector3 vector =
            CameraRoot.ScreenCenterRay.origin + CameraRoot.ScreenCenterRay.direction * 20f + Vector3.up * 0.1f;
        transform.LookAt(vector);
        Simulate(Time.deltaTime);
    }

    private void Update() {
        // Update only works in the finishing phase after StopEmit.
        if (isPlaying) return;
        if (!isFinishing) return;
        bool flag = false;
        foreach (ParticleSystem particleSystem in _particleSystems)
            flag |= particleSystem.time > 0f || particleSystem.particleCount > 0;
        isFinishing = flag;
        Simulate(Time.deltaTime);
    }

    /// <summary>
    /// Resets the local pose under the parent, replacing the world-pose copy in
    /// WeaponShootingEffect.
    /// </summary>
    public override void BindTo(Transform parent) {
        transform.parent         = parent;
        transform.localPosition  = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
