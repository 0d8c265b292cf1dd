using UnityEngine;

/// <summary>
/// An effect that CameraRoot adds to the bound camera each frame: an offset and a turn (sway, shake, recoil).
/// </summary>
public interface ICameraBaseEffect
{
    MonoBehaviour GetMonoBehaviour();

    void SetEffectEnable(bool enable);

    // the effect applies even while the camera's control is off (a bullet camera)
    bool IgnoreDisabled();

    Vector3 GetTransfomOffset();

    Quaternion GetTransfomRotation();
}
