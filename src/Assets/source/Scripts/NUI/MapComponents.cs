using UnityEngine;

/// <summary>
/// Marks the map scene's root as set up by its flow script (MapFlowScript).
/// </summary>
public class MapComponents : MonoBehaviour
{
}
