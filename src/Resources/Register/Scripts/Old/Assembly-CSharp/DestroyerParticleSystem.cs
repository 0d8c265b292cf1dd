/*
 * Destroys its GameObject as soon as the particle system on it, or else the first one found among
 * its children, is no longer playing.
 */
using UnityEngine;

public class DestroyerParticleSystem : MonoBehaviour {
    private ParticleSystem _particleSystem;

    private void Start() {
        // Found in Start, so the check in Update only begins from the object's first frame.
        _particleSystem = (base.gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem);
        if (_particleSystem == null) {
            _particleSystem = (base.gameObject.GetComponentInChildren(typeof(ParticleSystem)) as
                                   ParticleSystem);
        }
    }

    private void Update() {
        if (!_particleSystem.isPlaying) {
            Destroy(base.gameObject);
        }
    }
}
