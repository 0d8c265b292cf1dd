/*
 * Holds the names of a design scene and an art scene; Update does nothing.
 */
using UnityEngine;

public class SceneCombiner : MonoBehaviour
{
    public string DesignSceneName;
    public string ArtSceneName;

    public void Update()
    {
            
    }
}
