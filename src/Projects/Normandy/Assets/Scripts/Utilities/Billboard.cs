/*
 * Each frame, after Update, turns this object toward the player position.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    void LateUpdate()
    {
        transform.LookAt(PlayerRoot.Position);
    }
}
