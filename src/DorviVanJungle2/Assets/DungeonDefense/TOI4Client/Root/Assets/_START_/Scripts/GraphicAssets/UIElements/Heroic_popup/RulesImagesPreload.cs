/// <summary>
/// Holds a list of rules picture descriptions for preloading.
/// </summary>
public class RulesImagePreload
{
	public RulesImageData[] PrefabRulesImage;
}
