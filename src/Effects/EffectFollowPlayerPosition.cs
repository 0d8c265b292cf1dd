/*
 * Once gameplay starts, copies the player's position and rotation onto this effect every frame.
 */
using UnityEngine;

public class EffectFollowPlayerPosition : MonoBehaviour
{
    void Update()
    {
        if (!LevelRoot.Exists || !LevelRoot.IsGameplayStarted)
            return;

        transform.position = PlayerRoot.Position;
        transform.rotation = PlayerRoot.RotationTransform.rotation;
    }
}
