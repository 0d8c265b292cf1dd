/*
 * Empty component that adds no data or behaviour to its object.
 */
using UnityEngine;

public class ShadowGhostEmulator : MonoBehaviour
{
}
