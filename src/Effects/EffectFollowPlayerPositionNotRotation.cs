/*
 * Keeps the effect PlayerDistance units ahead of the player on the horizontal plane, turned to
 * face back toward the player.
 */
using UnityEngine;

public class EffectFollowPlayerPositionNotRotation : MonoBehaviour
{
    public float PlayerDistance = 50;
    void Update()
    {
        if (!LevelRoot.Exists || !LevelRoot.IsGameplayStarted || PlayerRoot.RotationTransform == null)
            return;

        Vector3 direction = PlayerRoot.RotationTransform.forward;
        // If the player looks straight up or down, the flattened vector is zero and the effect
        // sits on the player.
        direction.y = 0f;
        direction.Normalize();

        transform.position = PlayerRoot.Position + direction * PlayerDistance;
        Vector3 euler = transform.rotation.eulerAngles;
        euler.y = PlayerRoot.RotationTransform.eulerAngles.y + 180f;
        euler.x = 270f;

        transform.rotation = Quaternion.Euler(euler);
    }
}
