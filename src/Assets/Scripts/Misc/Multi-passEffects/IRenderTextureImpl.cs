using UnityEngine;

/// <summary>
/// Where a post effect's render texture lives: a whole texture, or a cell of a shared (uber) texture.
/// </summary>
public interface IRenderTextureImpl
{
    void ApplyToMaterial(Material mat, string paramName, string paramNameST);

    void ApplyToGlobal(string paramName, string paramNameST);

    void SetAsDestination();

    RenderBuffer ColorBuffer();

    RenderBuffer DepthBuffer();

    int Width();

    int Height();
}
