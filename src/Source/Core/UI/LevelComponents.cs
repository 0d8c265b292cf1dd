using UnityEngine;

/// <summary>
/// Marks the level root as built with the level's common components (LevelBuilderUtility.InstantiateCommonPrefabs).
/// </summary>
public class LevelComponents : MonoBehaviour
{
}
