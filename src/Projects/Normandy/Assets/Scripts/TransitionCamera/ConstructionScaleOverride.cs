/*
 * Stores a scale factor for a construction, 1 by default.
 */
using UnityEngine;

public class ConstructionScaleOverride : MonoBehaviour
{
    public float Scale = 1.0f;
}
