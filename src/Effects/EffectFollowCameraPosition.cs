/*
 * Once gameplay starts, holds the effect Distance units along the screen-centre ray each frame and
 * turns it with the camera.
 */
using UnityEngine;

public class EffectFollowCameraPosition : MonoBehaviour
{
    public float Distance = 5f;

    void Update()
    {
        if (!LevelRoot.Exists || !LevelRoot.IsGameplayStarted)
            return;

        transform.position = CameraRoot.ScreenCenterRay.origin + CameraRoot.ScreenCenterRay.direction * Distance;
        transform.rotation = CameraRoot.Instance.transform.rotation;
    }
}
