/// <summary>
/// LevelBuilderUtility.DestroySafe as an extension of any engine object (obj.DestroySafe()).
/// </summary>
public static class UnityObjectExtensions
{
    public static void DestroySafe(this UnityEngine.Object obj)
    {
        LevelBuilderUtility.DestroySafe(obj);
    }
}
