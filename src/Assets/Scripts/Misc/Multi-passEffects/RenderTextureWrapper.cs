using UnityEngine;

/// <summary>
/// A post effect's handle on a render texture; RenderTextureManager places it (gives it its implementation) when it
/// builds the textures of all the effects' demands.
/// </summary>
public class RenderTextureWrapper
{
    private IRenderTextureImpl _impl;

    public RenderTextureWrapper()
    {
    }

    public RenderTextureWrapper(IRenderTextureImpl impl)
    {
        _impl = impl;
    }

    internal IRenderTextureImpl Impl
    {
        get { return _impl; }
        set { _impl = value; }
    }

    public bool IsCreated
    {
        get { return _impl != null; }
    }

    public void ApplyToMaterial(Material mat, string paramName, string paramNameST)
    {
        if (_impl != null)
        {
            _impl.ApplyToMaterial(mat, paramName, paramNameST);
        }
    }

    public void ApplyToGlobal(string paramName, string paramNameST)
    {
        if (_impl != null)
        {
            _impl.ApplyToGlobal(paramName, paramNameST);
        }
    }

    public void SetAsDestination()
    {
        if (_impl != null)
        {
            _impl.SetAsDestination();
        }
    }

    public RenderBuffer ColorBuffer()
    {
        return _impl != null ? _impl.ColorBuffer() : new RenderBuffer();
    }

    public RenderBuffer DepthBuffer()
    {
        return _impl != null ? _impl.DepthBuffer() : new RenderBuffer();
    }

    public int Width()
    {
        return _impl != null ? _impl.Width() : 0;
    }

    public int Height()
    {
        return _impl != null ? _impl.Height() : 0;
    }
}
