/// <summary>
/// Holds fixed asset paths and folder names for construction descriptions, shared decorations and
/// region content, plus a struct that carries a construction's mesh asset name.
/// </summary>
public static class ConstructionGroupsManager
{
    public const string ConstructionDescriptionPath = "Assets/Configs/XML/ConstructionsDescriptions.xml";
    public const string DecorationsPath = "Assets/Regions/Shared/Decorations";
    public const string RegionsPathRoot = "Assets/Regions";
    public const string HiddenAssetsFolder = "Hidden";
    public const string ConsturctionsAssetsFolder = "ConstructionsAssets";
    public const string ConsturctionsPrefabsFolder = "ConstructionsAutoPrefabs";

    public struct ConstructionInfo
    {
        public string MeshAssetName;
        public ConstructionInfo(string meshAssetName)
        {
            MeshAssetName = meshAssetName;
        }
    }
}
