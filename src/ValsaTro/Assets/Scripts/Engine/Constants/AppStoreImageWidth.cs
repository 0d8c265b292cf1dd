/*
 * Cubemap light bake quality levels, backed by int, from low to ultra high.
 */
using UnityTest;
public enum LightCubemapBakeQuality : int
{
	LightBakeQualityLow,
	LightBakeQualityMeidum,
	LightBakeQualityHigh,
	LightBakeQualityUltraHigh,
};
