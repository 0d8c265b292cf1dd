// The NUI's atlas textures, unloaded while a mission runs.
public partial class NUI
{
	public void UnloadUIAtlases()
	{
		UIMaterialsUnloader unloader = GetComponent<UIMaterialsUnloader>();
		if (unloader != null)
			unloader.UnloadUIAtlases();
	}
}
