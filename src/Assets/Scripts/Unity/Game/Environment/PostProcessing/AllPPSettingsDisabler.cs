/*
 * Turns off every PostEffectSettings component on the same GameObject when it wakes and again when
 * it is destroyed; Start and Update are empty.
 */
using UnityEngine;

[AddComponentMenu("Normandy/PostEffects/All Post Effect Settings Disabler")]
public class AllPPSettingsDisabler : MonoBehaviour
{
    void Awake()
    {
        foreach (var ppSettings in GetComponents<PostEffectSettings>())
        {
            ppSettings.enabled = false;
        }
    }

    void OnDestroy()
    {
        foreach (var ppSettings in GetComponents<PostEffectSettings>())
        {
            ppSettings.enabled = false;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
