/*
 * Blends a material's _Tint vector from tintFrom to tintTo. Every renderer that shares that
 * material changes along with it.
 */
using UnityEngine;

public class UIAnimationMapTint : UIAnimation
{
	public Material material = null;
	public Color tintFrom;
	public Color tintTo;

	protected override void OnPlay ()
	{
		base.OnPlay();
	}

	protected override void OnUpdate (float factor)
	{
		if(material != null)
		{
			material.SetVector("_Tint", Color.Lerp(tintFrom , tintTo, factor));
		}
	}

	protected override void OnStop ()
	{
		base.OnStop ();
	}
}
