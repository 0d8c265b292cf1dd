using System;

/// <summary>
/// A texture's name and the tag that a collider drawn with it takes.
/// </summary>
[Serializable]
public class TextureHitInfo
{
    public string textureName = string.Empty;
    public string tag = "Untagged";
}
