/*
 * A level-design element that reports itself as part of the art-objects group and carries a side
 * flag, a mesh asset name and an integer shadow id; CalcShadowIDColor turns that id into the
 * vector read through ShadowIDColor, which changes only when CalcShadowIDColor is called after
 * ShadowIDInt is set.
 */
using UnityEngine;
/// <summary>
/// Represents the construction element or pivot point of a level design.
/// It should never be an object that is instantiated.
/// </summary>
[System.Serializable]
public class Construction : BaseDesignDummy
{
	public     bool   CreateSide = false;
	[SerializeField]
    private    string _meshAssetName = string.Empty;
	public     int     ShadowIDInt = -1;
	public    Vector3 _shadowIDColor = Vector3.zero;
	public static int     MAX_SHADOW_ID_COUNT = 96;
	
	public override bool BelongToArtObjectsGroup()
	{
		return true;
	}
	
	public string MeshAssetName
	{
		get { return _meshAssetName; }
	}
	
	public Vector3 ShadowIDColor
	{
		get { return _shadowIDColor; }
	}
	
	public void ResetData()
	{
		_meshAssetName = null;
	}
	
	/// <summary>
	/// Uses bands of MAX_SHADOW_ID_COUNT / 3 = 32 ids (integer division) that ramp blue, then
	/// green, then red. For example, id 40 gives 40/32 - 1 = 0.25, so the result is (0, 0.25, 1),
	/// while -1 gives zero.
	/// </summary>
	public void CalcShadowIDColor()
	{
		if(ShadowIDInt == -1)
		{
			_shadowIDColor = Vector3.zero;
		}
		else if(ShadowIDInt < MAX_SHADOW_ID_COUNT / 3)
		{
			float val = ((float)ShadowIDInt) / ((float)(MAX_SHADOW_ID_COUNT / 3));
			_shadowIDColor = new Vector3(0.0f, 0.0f, val);
		}
		else if(ShadowIDInt < MAX_SHADOW_ID_COUNT / 3 * 2)
		{
			float val = (float)(ShadowIDInt) / ((float)(MAX_SHADOW_ID_COUNT / 3)) - 1.0f;
			_shadowIDColor = new Vector3(0.0f, val, 1.0f);
		}
		else
		{
			float val = (float)(ShadowIDInt) / ((float)(MAX_SHADOW_ID_COUNT / 3)) - 2.0f;
			_shadowIDColor = new Vector3(val, 1.0f, 1.0f);
		}
	}
}
