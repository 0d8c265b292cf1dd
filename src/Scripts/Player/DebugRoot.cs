using UnityEngine;

/// <summary>
/// The developers' switches of a mission: allies take damage, every kill shot gets the bullet camera, a tap on the
/// ground's lower half makes a vantage point there; and the sum of the aiming drags.
/// </summary>
public class DebugRoot : MonoBehaviour
{
    public static bool AlliesDamage;

    public static bool AlwaysEnableBulletCamera;

    public static bool FreeMovement;

    public static Vector3 TouchDeltaSum { get; private set; }

    public static void AddTouchDelta()
    {
        TouchDeltaSum += GameInput.TouchDelta;
    }
}
