/*
 * Per-object UV tiling and offset, defaulting to unscaled and unshifted.
 */
using UnityEngine;

public class UVTilingOffset : MonoBehaviour
{
    public Vector2 UVTiling = new Vector2(1.0f, 1.0f);
    public Vector2 UVOffset = new Vector2(0.0f, 0.0f);
}
