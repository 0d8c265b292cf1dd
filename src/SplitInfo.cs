/*
 * Holds two asset counts, one for art and one for design, both starting at zero.
 */
using UnityEngine;

public class SplitInfo : MonoBehaviour
{
    public int ArtAssetsCount = 0;
    public int DesignAssetsCount = 0;
}
