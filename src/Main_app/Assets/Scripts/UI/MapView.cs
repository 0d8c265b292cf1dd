/*
 * Builds the strip of per-region map tiles for the home map, places the camera anchor and
 * background texture for the selected region, and keeps map dragging off while a popup is open.
 * AddRegionMaps runs once on Awake and names each tile Tier1, Tier2 and so on through
 * GetRegionNameByIndex. SwitchRegion and RefreshBackgroundMap later find tiles by those same
 * names. Enabling the view plays the appear animations, subscribes to window open and close
 * events, and starts the end-of-heroic dialog and popup chain.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;


public class MapView : BaseView
{
	public HomeMapCamera mapCamera;
	/// <summary>
	/// Map texture size in map units: the height feeds the camera anchor offset in SwitchRegion,
	/// and the width spaces the region tiles.
	/// </summary>
	public float mapTextureHeight = 1000.0f;
	public float mapTextureWidth = 2000.0f;
	public float mapTextureXOffset = 85;

    private RegionLocked _regionLocked;

    void Awake()
    {
        AddRegionMaps();
    }

    void AddRegionMaps()
    {
        // Tiles are laid side by side at x = i * mapTextureWidth, so with the default 2000 the
        // third region (i = 2) sits at x = 4000 and is named Tier3.
        for (int i = 0; i < RegionsHelper.Config.items.Count; i++)
        {
            GameObject newTier = ResourcesManager.LoadAndInstantiateAsset<GameObject>(RegionsHelper.Config.items[i].mapViewTmpl);
            newTier.transform.parent = transform;
            newTier.transform.localPosition = new Vector3(i * mapTextureWidth, 0f, 0f);
            newTier.name = GetRegionNameByIndex(i);

            // Odd-index tiles have their Map texture mirrored horizontally by a negative UV width,
            // so neighbouring tiles alternate orientation.
            if (i % 2 == 1)
            {
                UITexture tex = Utils.FindComponent<UITexture>(newTier.transform, "Map", false);
                tex.uvRect = new Rect(1f, 0f, -1f, 1f);
            }
        }
    }


    public void PlayAppearAnimation()
    {
        UIAnimationUtil.StopAllUIAnimations(this);
        UIAnimationUtil.PlayAllUIAnimations(this);
    }

    void OnEnable()
    {
        PlayAppearAnimation();
        NUIRoot.NUI.windowManager.onWindowOpen += OnWindowOpen;
        NUIRoot.NUI.windowManager.onWindowClose += OnWindowClose;
    }
    void OnDisable()
    {
        // The NUI root can already be gone when this runs during teardown, so the handlers are
        // only detached while it exists.
        if (NUIRoot.Exists)
        {
            NUIRoot.NUI.windowManager.onWindowOpen -= OnWindowOpen;
            NUIRoot.NUI.windowManager.onWindowClose -= OnWindowClose;
        }
    }


    void OnWindowOpen(NUIWindow win)
    {
        RefreshModality();
    }

    void OnWindowClose(NUIWindow win)
    {
        RefreshModality();
    }

    void RefreshModality()
    {
        // The map camera, and with it dragging, is turned off while any Popup-priority window is
        // open, and turned back on once that count reaches zero.
        mapCamera.enabled = (MainSingleton.NUI.windowManager.GetActiveWindowsCount(delegate(NUIWindow w) {return w.GetDepthOrderPriority() == NUIWindow.DepthOrderPriority.Popup; }) == 0);
    }

    static string GetRegionNameByIndex(int tier)
    {
        return string.Format("Tier{0}", tier + 1);
    }

	public void SwitchRegion(RegionData regionData)
	{
		GameObject obj = null;
		SwitchRegion(regionData, ref obj);
	}

	public void SwitchRegion(RegionData regionData, ref GameObject tierContainer)
	{
		// The tile is found by the name AddRegionMaps gave it, so regionData.Index must follow the
		// config order used there.
		tierContainer = Util.QuickFindChild(this.gameObject, GetRegionNameByIndex(regionData.Index));
		Transform cameraAnchor = Util.QuickFindChild(tierContainer, "Camera").transform;
		
		Camera cam = mapCamera.GetComponent<Camera>();
		Rect camDimensions = cam.pixelRect;
		// Anchor x is half the visible width in map units minus half the texture width plus the
		// offset: with height 1000, width 2000, offset 85 and a 1920x1080 camera, 888.9 - 1000 +
		// 85 = -26.1.
		Vector3 mapPos = new Vector3(mapTextureHeight*camDimensions.width/camDimensions.height/2 - mapTextureWidth/2 + mapTextureXOffset, cameraAnchor.transform.localPosition.y, cameraAnchor.transform.localPosition.z);
		cameraAnchor.transform.localPosition = mapPos;
		
		mapCamera.maxDrag = mapTextureXOffset;

		SetMapBackground(tierContainer, regionData, cameraAnchor);

		PlayAppearAnimation();
	}

	public void RegionLocked(int tier, bool locked, string text)
	{
	}

	public void RefreshBackgroundMap(RegionData regionData)
	{
		int tier = regionData.Index;
		string tierName = GetRegionNameByIndex(tier);
		GameObject tierContainer = Util.QuickFindChild(this.gameObject, tierName);

		SetMapBackground(tierContainer, regionData, null);
	}

	private void SetMapBackground(GameObject tierContainer, RegionData regionData, Transform cameraAnchor)
	{
        //This set of calls of GetMapBackground or GetDefaultMapBackground is correct according to MVC pattern
        //	It doesn't mix business logic operations with the presentation,
        Texture2D tex = regionData.RegionPreloadImages.GetMapBackground();
		Rect uvRect;
		
		if (null != tex)
		{
			uvRect = new Rect(0, 0, 1, 1);
		}
		else
		{
			tex = RegionsHelper.Instance.GetDefaultMapBackground();
			// Without a region-specific image, the shared default is mirrored for even region
			// numbers: number 2 gives 3 % 2 = 1 and a flipped UV, while number 3 gives 0 and the
			// plain one.
			if ((regionData.number + 1) % 2 == 0)
				uvRect = new Rect(0, 0, 1, 1);
			else
				uvRect = new Rect(1, 0, -1, 1);
		}

		UITexture texture = Utils.FindComponent<UITexture>(tierContainer, "Map");

		if (!texture)
		{
			return;
		}

		texture.mainTexture = tex;
		texture.uvRect = uvRect;

        // Only SwitchRegion passes an anchor; RefreshBackgroundMap passes null, so a texture swap
        // leaves the camera where it is.
        if (cameraAnchor != null)
        {
            mapCamera.SetAnchor(cameraAnchor, texture.transform);
        }
	}

	private void SetDefaultMission()
	{
		((MissionsScreen)MainSingleton.NUI.screen).SetDefaultMission();
	}

    private void TryShowHerocDlg()
	{
        AnnoyingPopupsHelper.TryShowFinishHeroicDlg(() =>
                                                    {
                                                        gameObject.SetActive(true);
                                                        var screen = MainSingleton.NUI.OpenMissionsScreen();
                                                        AnnoyingPopupsHelper.TryShowDialog(screen);
                                                    });
	}

	public override void EnableView(bool enable, MapFlowScript.TypeView type, object param)
	{
		if (enable)
		{
			if (NUIWindow.IsOpened<LoadingWindow>())
			{
				MainSingleton.NUI.GetComponent<UIMaterialsUnloader>().ReloadUIAtlases();
			}

            // When no heroic dialog is due, the callback runs at once, so the missions screen is
            // already current by the check below; otherwise it opens after the story dialog
            // closes.
            AnnoyingPopupsHelper.TryShowFinishHeroicDlg(() =>
                                                        {
                                                            gameObject.SetActive(true);
                                                            var screen = MainSingleton.NUI.OpenMissionsScreen();
                                                            AnnoyingPopupsHelper.TryShowDialog(screen);
                                                        });

            MissionsScreen missionsScreen = MainSingleton.NUI.screen as MissionsScreen;
            if (missionsScreen != null && Singleton<RegionsHelper>.Instance.IsRegionLoaded(MainSingleton.PlayerData.CurrentRegion))
            {
                missionsScreen.SetDefaultAppStartMission();
            }
		}
		else
		{
			MainSingleton.NUI.CloseCurrentScreen();
			gameObject.SetActive(false);
		}
	}
}
