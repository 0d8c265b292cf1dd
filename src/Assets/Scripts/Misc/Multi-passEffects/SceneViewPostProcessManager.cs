using UnityEngine;

/// <summary>
/// Specific version of PostProcessManager, working in SceneView.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class SceneViewPostProcessManager : PostProcessManager
{
}
