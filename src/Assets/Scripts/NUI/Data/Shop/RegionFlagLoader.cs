/*
 * Gets the texture of a RegionFlag or SuitFlag and hands it to a callback. If the flag already
 * holds its texture, the callback runs inside the constructor. Otherwise an EntityLoader is
 * created for the flag's id and started, and its success handler passes on the loaded flag's
 * texture. Owners release it through UnHandleLoader.
 */
using System;
using UnityEngine;

public class RegionFlagLoader
{
    private Action<Texture> _setFlagAction;
    private EntityLoader _flagLoader;

    public RegionFlagLoader(Action<Texture> setFlagAction, RegionFlag regionFlag)
    {
        _setFlagAction = setFlagAction;
        SetRegionFlag(regionFlag);

    }

    public RegionFlagLoader(Action<Texture> setFlagAction, SuitFlag suitFlag)
    {
        _setFlagAction = setFlagAction;
        SetRegionFlag(suitFlag);
    }
    
    private void SetRegionFlag(RegionFlag regionFlag)
    {
        if (null == regionFlag.ImageTexture)        // It will be loading from assetManager
        {
            _flagLoader = EntityLoader.Create(regionFlag.id, regionFlag, Handler_OnSuccess);
            _flagLoader.StartOperation();
        }
        else
        {
            _setFlagAction.InvokeEvent(regionFlag.ImageTexture);
        }
    }

    private void SetRegionFlag(SuitFlag suitFlag)
    {
        if (null == suitFlag.ImageTexture)        // It will be loading from assetManager
        {
            _flagLoader = EntityLoader.Create(suitFlag.id, suitFlag, Handler_OnSuccess_SuitFlag);
            _flagLoader.StartOperation();
        }
        else
        {
            _setFlagAction.InvokeEvent(suitFlag.ImageTexture);
        }
    }

    private void Handler_OnSuccess(EntityLoader flagLoader)
    {
        _setFlagAction.InvokeEvent(flagLoader.GetData<RegionFlag>().ImageTexture);
    }

    private void Handler_OnSuccess_SuitFlag(EntityLoader flagLoader)
    {
        _setFlagAction.InvokeEvent(flagLoader.GetData<SuitFlag>().ImageTexture);
    }

    /// <summary>
    /// Clears the stored callback and the caller's reference; the EntityLoader is not stopped, and
    /// its handler is left with a null callback.
    /// </summary>
    public static void UnHandleLoader(ref RegionFlagLoader loader)
    {
        if (loader != null)
        {
            loader._setFlagAction = null;
            loader = null;
        }
    }
}
