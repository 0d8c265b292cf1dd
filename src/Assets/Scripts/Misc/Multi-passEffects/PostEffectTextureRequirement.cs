using UnityEngine;

/// <summary>
/// A post effect's demand for a render texture: its size and format, the pass that writes it, and whether the
/// final compose reads it (so that it lives to the end of the frame).
/// </summary>
public class PostEffectTextureRequirement
{
    public int Width;
    public int Height;
    public int PassIndex;
    public bool UsedInCompose;
    public RenderTextureFormat Format;

    public PostEffectTextureRequirement(int width, int height, int passIndex, bool usedInCompose, RenderTextureFormat format)
    {
        Width = width;
        Height = height;
        PassIndex = passIndex;
        UsedInCompose = usedInCompose;
        Format = format;
    }
}
