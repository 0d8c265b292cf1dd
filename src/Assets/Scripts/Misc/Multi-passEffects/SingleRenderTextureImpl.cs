/*
 * Wraps one whole RenderTexture, or just a size, for binding to materials or globals, as a render
 * target, or for buffer and size queries. The scale-offset vector is always (1, 1, 0, 0) because
 * the whole texture is used.
 */
using UnityEngine;

/// <summary>
/// Simplest RT implementation.
/// </summary>
internal class SingleRenderTextureImpl : IRenderTextureImpl
{
	private RenderTexture _renderTexture;
	private int _width;
	private int _height;
	
	public SingleRenderTextureImpl(RenderTexture tex)
	{
		_renderTexture = tex;
		_width = tex.width;
		_height = tex.height;
	}

	/// <summary>
	/// The texture stays null here and only the size is kept.
	/// </summary>
	public SingleRenderTextureImpl(int width, int height)
	{
		_renderTexture = null;
		_width = width;
		_height = height;
	}

	void IRenderTextureImpl.ApplyToMaterial(Material mat, string paramName, string paramNameST)
	{
		mat.SetTexture(paramName, _renderTexture);
		mat.SetVector(paramNameST, new Vector4(1.0f, 1.0f, 0, 0));
	}
	
	void IRenderTextureImpl.ApplyToGlobal(string paramName, string paramNameST)
	{
		Shader.SetGlobalTexture(paramName, _renderTexture);
		Shader.SetGlobalVector(paramNameST, new Vector4(1.0f, 1.0f, 0, 0));
	}
	
	void IRenderTextureImpl.SetAsDestination()
	{
		RenderTexture.active = _renderTexture;
		// The viewport spans the stored size, which matches the texture when built from one.
		GL.Viewport(new Rect(0, 0, _width, _height));
	}
	RenderBuffer IRenderTextureImpl.ColorBuffer()
	{
		return _renderTexture.colorBuffer;
	}
	RenderBuffer IRenderTextureImpl.DepthBuffer()
	{
		return _renderTexture.depthBuffer;
	}
	
	int IRenderTextureImpl.Width()
	{
		return _width;
	}
	int IRenderTextureImpl.Height()
	{
		return _height;
	}
}
