// Part of the engine stand-in for Unity, written from the game's callers: legacy GUI types keep what is set, draw nothing.
namespace UnityEngine
{
    public class GUIElement : Behaviour { }

    public sealed class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
    }

    public class GUIStyle { }

    public class GUIContent { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
