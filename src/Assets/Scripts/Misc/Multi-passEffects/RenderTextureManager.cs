using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The render textures of a post process program: the effects register their demands, then all the demands of one
/// format are packed (RectPacker) into one shared uber texture, each demand getting its cell. Also the drawing helpers
/// of the effects (blit, screen quad, mesh).
/// </summary>
public class RenderTextureManager
{
    private readonly List<PostEffectTextureRequirement> _demands = new List<PostEffectTextureRequirement>();
    private readonly List<RenderTextureWrapper> _wrappers = new List<RenderTextureWrapper>();

    internal List<UberRenderTexture> _uberTextures = new List<UberRenderTexture>();

    public RenderTextureWrapper RegisterRenderTextureDemand(PostEffectTextureRequirement requirement)
    {
        RenderTextureWrapper wrapper = new RenderTextureWrapper();
        _demands.Add(requirement);
        _wrappers.Add(wrapper);
        return wrapper;
    }

    public void CreateAllRenderTextures()
    {
        ReleaseUberTextures();

        List<RenderTextureFormat> formats = new List<RenderTextureFormat>();
        foreach (PostEffectTextureRequirement demand in _demands)
        {
            if (!formats.Contains(demand.Format))
            {
                formats.Add(demand.Format);
            }
        }

        foreach (RenderTextureFormat format in formats)
        {
            List<int> indices = new List<int>();
            for (int i = 0; i < _demands.Count; i++)
            {
                if (_demands[i].Format == format)
                {
                    indices.Add(i);
                }
            }

            Rect[] rects = new Rect[indices.Count];
            for (int i = 0; i < indices.Count; i++)
            {
                rects[i] = new Rect(0, 0, Mathf.Max(1, _demands[indices[i]].Width), Mathf.Max(1, _demands[indices[i]].Height));
            }

            int width;
            int height;
            RectPacker.Fit(rects, out width, out height);

            UberRenderTexture uber = new UberRenderTexture(Mathf.Max(1, width), Mathf.Max(1, height), rects);
            _uberTextures.Add(uber);
            for (int i = 0; i < indices.Count; i++)
            {
                _wrappers[indices[i]].Impl = uber.GetUberCell(i);
            }
        }
    }

    public void DestroyAllRenderTextures()
    {
        ReleaseUberTextures();
        foreach (RenderTextureWrapper wrapper in _wrappers)
        {
            wrapper.Impl = null;
        }
        _wrappers.Clear();
        _demands.Clear();
    }

    private void ReleaseUberTextures()
    {
        foreach (UberRenderTexture uber in _uberTextures)
        {
            uber.ReleaseCells();
            uber.Release();
        }
        _uberTextures.Clear();
    }

    public static void CreateRenderTexture(out RenderTexture renderTexture, string name, int width, int height,
        RenderTextureFormat format, int depth, FilterMode filterMode)
    {
        renderTexture = new RenderTexture(width, height, depth, format);
        renderTexture.name = name;
        renderTexture.filterMode = filterMode;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.hideFlags = HideFlags.HideAndDontSave;
        renderTexture.Create();
    }

    public static void Blit(RenderTextureWrapper source, RenderTextureWrapper destination, Material material, int pass)
    {
        source.ApplyToMaterial(material, "_MainTex", "_MainTex_ST");
        destination.SetAsDestination();
        material.SetPass(pass);
        DrawScreenQuad();
    }

    public static void DrawMeshNow(RenderTextureWrapper source, RenderTextureWrapper destination, Mesh mesh,
        Material material, int pass, Matrix4x4 matrix)
    {
        source.ApplyToMaterial(material, "_MainTex", "_MainTex_ST");
        destination.SetAsDestination();
        material.SetPass(pass);
        Graphics.DrawMeshNow(mesh, matrix);
    }

    public static void DrawScreenQuad()
    {
        GL.PushMatrix();
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);
        GL.TexCoord2(0f, 0f); GL.Vertex3(0f, 0f, 0.1f);
        GL.TexCoord2(1f, 0f); GL.Vertex3(1f, 0f, 0.1f);
        GL.TexCoord2(1f, 1f); GL.Vertex3(1f, 1f, 0.1f);
        GL.TexCoord2(0f, 1f); GL.Vertex3(0f, 1f, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
}
