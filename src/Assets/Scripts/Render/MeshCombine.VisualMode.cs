// The render manager's side of MeshCombine: its visual modes (RenderManager's EVisualMode).
public partial class MeshCombine
{
    private static EVisualMode _visualMode = EVisualMode.GEOMETRY_VISUAL_MODE_FINAL;

    public static EVisualMode VisualMode
    {
        get { return _visualMode; }
    }

    public static void SetVisualMode(EVisualMode mode, bool vertexLightingModel, bool useLightmap)
    {
        _visualMode = mode;
        ShowSeparateObjects(mode == EVisualMode.GEOMETRY_VISUAL_MODE_SEPARATE_OBJECTS);
    }
}
