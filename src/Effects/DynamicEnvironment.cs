/*
 * At start, removes this object when the quality settings turn dynamic environment off, and
 * otherwise moves it to the DynamicEnvironment layer.
 */
using UnityEngine;

public class DynamicEnvironment : MonoBehaviour
{
    void Start()
    {
        if (!NormandyQualityRenderSettings.UseDynamicEnvironment)
        {
            LevelBuilderUtility.DestroySafe(gameObject);
        }
        else
        {
            Util.SetLayer(gameObject, LayerMask.NameToLayer("DynamicEnvironment"));
        }
    }
    void Update()
    {

    }
}
