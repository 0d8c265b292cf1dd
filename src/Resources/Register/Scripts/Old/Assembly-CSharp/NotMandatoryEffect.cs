/*
 * On Start, destroys its own object unless the quality setting allows full additional particle
 * effects.
 */
using UnityEngine;

public class NotMandatoryEffect : MonoBehaviour {
    private void Start() {
        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects !=
            NormandyQualityRenderSettings.
                ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_FULL)
            LevelBuilderUtility.DestroySafe(gameObject);
    }
}
