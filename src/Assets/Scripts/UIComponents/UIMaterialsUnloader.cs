/*
 * Frees and restores the textures of UI atlas materials assigned in the inspector. Unloading
 * detaches each material's main texture and unloads it from memory. Reloading assigns a fresh
 * texture from Resources or from a PNG file in StreamingAssets. Both paths are "UI/Atlases/" plus
 * the material's name, so each material name must match its texture file.
 */
using System.IO;
using UnityEngine;

public class UIMaterialsUnloader : MonoBehaviour
{
    public Material[] UIMaterialsToUnload;
	public Material[] UIMaterialsToUnloadFromStreamingAssets;
	
    public void UnloadUIAtlases()
    {
        for(int i=0; i < UIMaterialsToUnload.Length; i++)
        {
            UnloadUIAtlas(UIMaterialsToUnload[i]);
        }
		
		for(int i=0; i < UIMaterialsToUnloadFromStreamingAssets.Length; i++)
		{
			UnloadUIAtlas(UIMaterialsToUnloadFromStreamingAssets[i]);
		}
    }

    public void ReloadUIAtlases()
    {
        for(int i=0; i < UIMaterialsToUnload.Length; i++)
        {
            ReloadUIAtlas(UIMaterialsToUnload[i], "UI/Atlases/"+UIMaterialsToUnload[i].name);
        }
		
		for(int i=0; i < UIMaterialsToUnloadFromStreamingAssets.Length; i++)
		{		
			ReloadUIAtlasFromStreamingAssets(UIMaterialsToUnloadFromStreamingAssets[i],
				"UI/Atlases/" + UIMaterialsToUnloadFromStreamingAssets[i].name);
        }
    }

    private void UnloadUIAtlas( Material mat )
    {
		// On super-low Android quality with an Adreno GPU, unloading is skipped and the texture
		// stays attached.
		if(AndroidQualitySettings.Quality == AndroidQuality.SUPER_LOW && SystemInfo.graphicsDeviceName.ToLower().Contains("adreno")){
			return;
		}
        Texture tex = mat.mainTexture;
        // The material's reference is cleared before the texture asset is unloaded.
        mat.SetTexture("_MainTex", null);

        Resources.UnloadAsset(tex);
    }

    private void ReloadUIAtlas( Material mat , string texName)
    {
        Texture tex = Resources.Load<Texture2D>(texName);
        mat.SetTexture("_MainTex", tex);
    }

	private void ReloadUIAtlasFromStreamingAssets(Material mat, string texName)
	{
		byte[] data = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, texName + ".png"));
		
        // The 4x4 size is only a placeholder; LoadImage resizes the texture to the PNG's
        // dimensions.
        Texture2D tex = new Texture2D(4, 4);
        tex.LoadImage(data);

        mat.SetTexture("_MainTex", tex);
	}
}
