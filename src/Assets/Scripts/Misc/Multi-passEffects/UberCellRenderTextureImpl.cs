using UnityEngine;

/// <summary>
/// Render texture container with known location of data in output RT, created by optimization algorithm.
/// </summary>
internal class UberCellRenderTextureImpl : IRenderTextureImpl
{
	/// <summary>
	/// The rect is read from the owner on each call.
	/// </summary>
	private int _idx; //no rect here... get it from uber
	private UberRenderTexture _owner;
		
	public UberCellRenderTextureImpl(UberRenderTexture texOwner, int cellIdx)
	{
		_owner = texOwner;
		_idx = cellIdx;
	}
		
	void IRenderTextureImpl.ApplyToMaterial(Material mat, string paramName, string paramNameST)
	{
		mat.SetTexture(paramName, _owner.renderTexture);
		Rect rect = _owner.GetCellRect(_idx);
		// xy is the scale and zw the offset, in normalized units: rect (0.5,0,0.5,0.25) gives
		// (0.5,0.25,0.5,0).
		mat.SetVector(paramNameST, new Vector4(rect.width, rect.height, rect.xMin, rect.yMin));
	}
	
	void IRenderTextureImpl.ApplyToGlobal(string paramName, string paramNameST)
	{
		Shader.SetGlobalTexture(paramName, _owner.renderTexture);
		Rect rect = _owner.GetCellRect(_idx);
		Shader.SetGlobalVector(paramNameST, new Vector4(rect.width, rect.height, rect.xMin, rect.yMin));
	}

	void IRenderTextureImpl.SetAsDestination()
	{
		RenderTexture.active = _owner.renderTexture; // UNITY
		Rect rect = _owner.GetCellRect(_idx);
		// xMin is scaled before xMax, each with the other edge held fixed. Rect (0.5,0,0.5,0.25)
		// on 512x256 becomes viewport (256,0,256,64).
		rect.xMin *= _owner.renderTexture.width;
		rect.xMax *= _owner.renderTexture.width;
		rect.yMin *= _owner.renderTexture.height;
		rect.yMax *= _owner.renderTexture.height;
		GL.Viewport(rect);
	}
	
	RenderBuffer IRenderTextureImpl.ColorBuffer()
	{
		return _owner.renderTexture.colorBuffer; // UNITY
	}
	RenderBuffer IRenderTextureImpl.DepthBuffer()
	{
		return _owner.renderTexture.depthBuffer; // UNITY
	}
	
	// all shader programs|passes work in 1..1 space, so each targeted rt must dispose similar area
	int IRenderTextureImpl.Width() // UNITY
	{
		// The pixel size is truncated toward zero.
		return (int) (_owner.GetCellRect(_idx).width * _owner.renderTexture.width);
	}

	int IRenderTextureImpl.Height() // UNITY
	{
		return (int) (_owner.GetCellRect(_idx).height * _owner.renderTexture.height);
	}

	public UberRenderTexture Owner
	{
		get
		{
			return _owner;
		}
	}
}
