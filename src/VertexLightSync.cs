/*
 * Each frame while vertex lighting is active, feeds the nearest point light's direction,
 * attenuation, position and colour into the materials of this object's renderers. When no point
 * light is found, it sets those values to zero instead. Renderers are gathered once, either by
 * Cache or on the first active frame.
 */
using UnityEngine;

public class VertexLightSync : MonoBehaviour
{
    bool _cached = false;

    public void Cache()
    {
        _cached = true;
        _renderers = transform.GetComponentsInChildren<Renderer>();
    }


    /// <summary>
    /// Renderers added later are not picked up unless Cache runs again.
    /// </summary>
    private Renderer[] _renderers;

    void Update()
    {
        if (!RenderManager.Exists || !RenderManager.Instance.VertexLightingIsActive)
            return;

        if (!_cached)
        {
            _cached = true;
            _renderers = transform.GetComponentsInChildren<Renderer>();
        }
        if (_renderers != null && _renderers.Length > 0)
        {
            Light nearestPointLight = RenderManager.Instance.FindNearestPointLight(transform.position);

            for (int i = 0; i < _renderers.Length; i++)
            {
                // Destroyed renderers are skipped, and reading material gives each renderer its
                // own material instance.
                if (_renderers[i] && _renderers[i].material)
                {
                    if (nearestPointLight)
                    {
                        Vector3 dirToLight = transform.position - nearestPointLight.transform.position;
                        float distLightToObject = dirToLight.magnitude;
	                    // This is the unit direction from the light to this object.
	                    dirToLight /= distLightToObject;
	                    float lightRange = nearestPointLight.range;
	                    // With a range of 10 at distance 10 this gives 0.5, which squares to 0.25
	                    // before scaling by intensity; the result is carried in w.
	                    float attenuation = lightRange / (lightRange + distLightToObject);
	                    attenuation = attenuation * attenuation * nearestPointLight.intensity;
                        Vector4 lightDir = new Vector4(dirToLight.x, dirToLight.y, dirToLight.z, attenuation);
                        _renderers[i].material.SetVector("_PointLightDirection", lightDir);
                        _renderers[i].material.SetVector("_NearestPointLight", nearestPointLight.transform.position);
                        // The light colour is passed at half strength.
                        _renderers[i].material.SetVector("_NearestPointLightColor", nearestPointLight.color / 2f);
                    }
                    else
                    {
                        _renderers[i].material.SetVector("_NearestPointLight", Vector3.zero);
                        _renderers[i].material.SetVector("_NearestPointLightColor", Color.black);
                        _renderers[i].material.SetVector("_PointLightDirection", Vector4.zero);
                    }
                }
            }
        }
    }
}
