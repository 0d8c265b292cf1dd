using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tags that a level's colliders take from their textures (which hit effect a surface shows).
/// </summary>
public class TextureHitInfos : ScriptableObject
{
    public List<TextureHitInfo> textureHitInfos = new List<TextureHitInfo>();
}
