// Part of the engine stand-in for Unity, written from the game's callers: quality and render settings keep what is
// set; the level starts at the highest of Unity's six default levels (0-5).
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        static int s_level = 5;

        public static int GetQualityLevel() { return s_level; }

        public static void SetQualityLevel(int index) { s_level = Mathf.Clamp(index, 0, 5); }

        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int antiAliasing { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
        public static float lodBias { get; set; } = 1f;
        public static int masterTextureLimit { get; set; }
        public static int maximumLODLevel { get; set; }
        public static int maxQueuedFrames { get; set; } = -1;
        public static int particleRaycastBudget { get; set; } = 256;
        public static int pixelLightCount { get; set; } = 4;
        public static int shadowCascades { get; set; } = 4;
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static bool softVegetation { get; set; } = true;
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog { get; set; }
    }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public enum ShadowProjection { CloseFit, StableFit }
}
