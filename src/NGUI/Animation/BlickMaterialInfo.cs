using System;

// How a blick (a bright line sweeping over a sprite) of one type moves.
[Serializable]
public class BlickMaterialInfo
{
	public BlickMaterialType blickType;
	public float blinkLineA = 0.707f;
	public float blinkLineB = 0.707f;
	public float blinkLineC = 1f;
	public float blinkLineWidth = 0.05f;
	public float speed = 1f;
	public bool looped = true;
}
