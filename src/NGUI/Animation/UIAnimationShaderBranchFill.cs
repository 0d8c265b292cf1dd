/*
 * Puts a copy of setMaterial on a UISprite on the same object while playing. It drives the copy's
 * _Threshold from thresholdFrom to thresholdTo and restores the previous material on stop.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Branch Fill")]
public class UIAnimationShaderBranchFill : UIAnimation
{
	public Material setMaterial = null;
	public float thresholdFrom = 0f;
	public float thresholdTo = 100f;

	UISprite _texture = null;
	Material _prevMaterial = null;

	protected override void OnPlay()
	{
		_texture = GetComponent<UISprite>();
		_prevMaterial = _texture.material;
		_texture.material = new Material(setMaterial);
	}

	protected override void OnUpdate(float factor)
	{
		// For example, 0 to 100 at factor 0.3 sets the threshold to 30.
		_texture.material.SetFloat("_Threshold", Mathf.Lerp(thresholdFrom, thresholdTo, factor) );
	}

	protected override void OnStop()
	{
		_texture.material = _prevMaterial;
	}
}
