/*
 * Keeps render settings next to a required Light, and returns the reverse forward of a child named
 * CounterLight, or zero when there is none.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Light))]
public class LightmapPreset : MonoBehaviour
{
    public DD2RenderSettings RenderParams;

    public Vector3 GetCounterLightDirection()
    {
        var counterLight = transform.Find("CounterLight");
        if (counterLight)
        {
            return -counterLight.forward;
        }
        return Vector3.zero;
    } 
}
