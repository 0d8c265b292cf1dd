/*
 * Puts a region or suit flag texture onto the UITexture on the same object. Init starts a
 * RegionFlagLoader whose callback applies the texture; in Spot mode it also sets the material's
 * spot center and scale and the UV rect. Once the texture is applied, the component removes
 * itself.
 */
using UnityEngine;

[RequireComponent(typeof (UITexture))]
public class RegionFlagLoaderEx : MonoBehaviour
{
    public enum ImageMode
    {
        Normal,     // Default mode
        Spot        // World map mode (we use big image and select 2 spot from it for every region)
    }

    private RegionFlag _regionFlag;
    private SuitFlag _suitFlag;
    private ImageMode _imageMode;

    private RegionFlagLoader _flagLoader;

    public void Init(RegionFlag regionFlag, ImageMode imageMode)
    {
        _regionFlag = regionFlag;
        _imageMode = imageMode;

        _flagLoader = new RegionFlagLoader(SetFlagTexture, regionFlag);
    }

    public void Init(SuitFlag suitFlag, ImageMode imageMode)
    {
        _suitFlag = suitFlag;
        _imageMode = imageMode;

        _flagLoader = new RegionFlagLoader(SetFlagTexture, suitFlag );
    }

    private void SetFlagTexture(Texture texture)
    {
        UITexture regionFlag = GetComponent<UITexture>();
        regionFlag.mainTexture = texture;
        
        if (_imageMode == ImageMode.Spot)
        {
            regionFlag.material.SetVector("_SpotCenterAndScale",_regionFlag.SpotCenterAndScale); 
            regionFlag.uvRect = _regionFlag.SpotTextureUV; 
        }

        // Destroy is deferred to the end of the frame, so even when the texture arrives inside the
        // loader's constructor, _flagLoader is already assigned when OnDestroy detaches it.
        Destroy(this);
    }

    private void OnDestroy()
    {
        RegionFlagLoader.UnHandleLoader( ref _flagLoader);
    }
}
