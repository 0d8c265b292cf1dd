/*
 * Forwards this camera's post-render callback to CameraRoot's post-process manager when both
 * exist.
 */
using UnityEngine;

public class CameraPostRenderHook : MonoBehaviour {

    void OnPostRender()
    {
        if (SingletonMonoBehaviour<CameraRoot>.Exists && CameraRoot.PostProcess)
        {
            CameraRoot.PostProcess.SendMessage("OnPostRender", SendMessageOptions.RequireReceiver);
        }
    }
}
