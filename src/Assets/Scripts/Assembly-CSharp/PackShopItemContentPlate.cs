/*
 * Fills a shop plate's name, count or power, region range, region flag and item image for one of
 * three item kinds: consumable, weapon or suit. The base-class Init checks the runtime type and
 * forwards to the matching overload. Each typed Init stores the item and index, looks up child
 * widgets by path under Panel1 and Panel2, and shows or hides them for that kind. It then removes
 * any UIPanel on the object. The weapon and suit overloads start a RegionFlagLoader whose
 * callback, SetRegionFlag, puts the loaded texture on the region background. OnDestroy hands that
 * loader back to RegionFlagLoader.UnHandleLoader.
 */
using UnityEngine;
using System.Linq;

public class PackShopItemContentPlate : NUIElement {

    /// <summary>
    /// Created only by the weapon and suit overloads, and then only when they have flag data; the
    /// consumable overload leaves it as it was.
    /// </summary>
    private RegionFlagLoader _flagLoader;

    /// <summary>
    /// Set only by the matching Init overload; the other item properties are never cleared, so
    /// after re-initialising with a different kind they keep their earlier values.
    /// </summary>
    public WeaponShopItem weaponItem {
        get;
        private set;
    }

    public ConsumableShopItem consumableItem {
        get;
        private set;
    }
    
    public SuitShopItem suitItem {
		get;
		private set;
	}

    public int index {
        get;
        private set;
    }
    
    /// <summary>
    /// Looked up again from the Panel2/ShopItemImage child on every get; nothing is cached.
    /// </summary>
    public ShopItemImage shopItemImage {
        get {
            ShopItemImage itemImage = null;
            GetComponent (ref itemImage, "Panel2/ShopItemImage");
            return itemImage;
        }
    }
    
    /// <summary>
    /// A null item, or one of none of the three kinds, matches no branch and leaves the plate
    /// unchanged.
    /// </summary>
    public void Init (CommonShopItem commonShopItem, int itemIndex) {
        if (commonShopItem is ConsumableShopItem) {
            Init (commonShopItem as ConsumableShopItem, itemIndex);
        }
        else if (commonShopItem is WeaponShopItem) {
            Init (commonShopItem as WeaponShopItem, itemIndex);
        }
		else if (commonShopItem is SuitShopItem) {
			Init (commonShopItem as SuitShopItem, itemIndex);
		}
    }
    
    public void Init(ConsumableShopItem consumableShopItem, int itemIndex) {
        // A null item returns before anything is stored or shown, so the plate keeps its previous
        // content.
        if (consumableShopItem == null) {
            return;
        }
        
        consumableItem = consumableShopItem;
        this.index = itemIndex;
        
        UILabel nameLabel = null;
        UILabel powerLabel = null;
        UILabel regionLabel = null;
        UISprite powerIcon = null;
        UITexture regionBackground = null;
        UITexture regionFrame = null;
        
        GetComponent (ref nameLabel, "Panel1/Name");
        GetComponent (ref powerLabel, "Panel1/Power");
        GetComponent (ref powerIcon, "Panel1/PowerIcon");
        GetComponent (ref regionLabel, "Panel1/Region");
        GetComponent (ref regionBackground, "Panel1/RegionBackground");
        GetComponent (ref regionFrame, "Panel1/FlagFrame");

        nameLabel.text = consumableItem.name;
        // The count is shown with an "X" prefix, e.g. a count of 5 gives "X5".
        powerLabel.text = "X" + consumableItem.count;
        
        powerLabel.gameObject.SetActive(true);
        // Consumables show only the name and count; the region label, power icon, region
        // background and flag frame are hidden.
        regionLabel.gameObject.SetActive (false);
        powerIcon.gameObject.SetActive (false);
        regionBackground.gameObject.SetActive (false);
        regionFrame.gameObject.SetActive (false);
        
        ShopItemImage shopItemImage = null;
        GetComponent (ref shopItemImage, "Panel2/ShopItemImage");
        // The image is reset first, so when the icon path is null or empty the plate shows the
        // reset image rather than a previous item's texture.
        shopItemImage.Reset();

        if (!string.IsNullOrEmpty(consumableShopItem.shopIconPath))
        {
            var tempTexture = ResourcesManager.Load<Texture2D>(consumableShopItem.shopIconPath);
            shopItemImage.itemImage.mainTexture = tempTexture;
        }
        
        // Removes a UIPanel on this object if there is one; every typed Init and both activation
        // hooks end with this same step.
        if (GetComponent<UIPanel> ()) {
            DestroyObject (GetComponent<UIPanel> ());
        }
    }
    
    private void InvertXScale(Transform t) {
        var scale = t.localScale;
        scale.x = -scale.x;
        t.localScale = scale;
    }
    
    public void Init (WeaponShopItem weaponShopItem, int itemIndex) {
        if (weaponShopItem == null) {
            return;
        }
        
        weaponItem = weaponShopItem;
        index = itemIndex;
        
        UILabel nameLabel = null;
        UILabel powerLabel = null;
        UILabel regionLabel = null;
        UISprite powerIcon = null;
        UITexture regionBackground = null;
        UITexture regionFrame = null;
        
        GetComponent (ref nameLabel, "Panel1/Name");
        GetComponent (ref powerLabel, "Panel1/Power");
        GetComponent (ref powerIcon, "Panel1/PowerIcon");
        GetComponent (ref regionLabel, "Panel1/Region");
        GetComponent (ref regionBackground, "Panel1/RegionBackground");
        GetComponent (ref regionFrame, "Panel1/FlagFrame");
        
        powerLabel.gameObject.SetActive (true);
        regionLabel.gameObject.SetActive (true);
        powerIcon.gameObject.SetActive (true);
        regionBackground.gameObject.SetActive (true);
        // The flag frame is visible only for items flagged with a golden border.
        regionFrame.gameObject.SetActive (weaponShopItem.goldenBorder);
        
        nameLabel.text = weaponItem.name;
        powerLabel.text = weaponItem.formattedPower;
        
        PlayerWeaponData weaponData = Singleton<WeaponManager>.Instance.GetWeaponById(weaponShopItem.id);
        if (weaponData != null) {
            // Region indices are zero-based and shown one-based: from 0 to 0 gives "R1", and from
            // 1 to 3 gives "R2-4".
            int from = weaponData.FirstRegionFromZero;
            int to = weaponData.LastRegionFromZero;
            regionLabel.text =
                    "R" + (from == to ? (from + 1).ToString() : (from + 1) + "-" + (to + 1));
        }
        else {
            // An id that WeaponManager does not know gives an empty region label and starts no
            // flag loader.
            regionLabel.text = string.Empty;
        }
        
        if (weaponData != null) {
            // SetRegionFlag is the callback that receives the flag texture and applies it to the
            // region background.
            _flagLoader = new RegionFlagLoader(SetRegionFlag, weaponData.Flag);
        }

        ShopItemImage shopItemImage = null;
        GetComponent (ref shopItemImage, "Panel2/ShopItemImage");
        shopItemImage.Init(weaponShopItem, false, false, false);

        if (GetComponent<UIPanel> ()) {
            DestroyObject (GetComponent<UIPanel> ());
        }
    }
    
    public void Init (SuitShopItem suitShopItem, int itemIndex) {
        if (suitShopItem == null) {
            return;
        }
        
        suitItem = suitShopItem;
        this.index = itemIndex;
        
        UILabel nameLabel = null;
        UILabel powerLabel = null;
        UILabel regionLabel = null;
        UISprite powerIcon = null;
        UITexture regionBackground = null;
        UITexture regionFrame = null;
        
        GetComponent (ref nameLabel, "Panel1/Name");
        GetComponent (ref powerLabel, "Panel1/Power");
        GetComponent (ref powerIcon, "Panel1/PowerIcon");
        GetComponent (ref regionLabel, "Panel1/Region");
        GetComponent (ref regionBackground, "Panel1/RegionBackground");
        GetComponent (ref regionFrame, "Panel1/FlagFrame");
        
        powerLabel.gameObject.SetActive (false);
        regionLabel.gameObject.SetActive (false);
        powerIcon.gameObject.SetActive (false);
        // Suits show only the name and the region background; below, that background is moved and
        // rescaled to show the suit flag.
        regionBackground.gameObject.SetActive (true);
        regionFrame.gameObject.SetActive (false);
        
        nameLabel.text = suitItem.name;
        
        ShopItemImage shopItemImage = null;
        GetComponent (ref shopItemImage, "Panel2/ShopItemImage");

        _flagLoader = new RegionFlagLoader (SetRegionFlag, suitItem.SuitFlag);

        regionBackground.shader = Shader.Find("Unlit/Transparent Colored");
        // These fixed position and scale values replace the prefab layout, and the other Init
        // overloads do not set them back.
        regionBackground.transform.localPosition = new Vector3(90, -230, -4.999926f);
        regionBackground.transform.localScale = new Vector3(97, 94, 0);


        shopItemImage.InitWithPlayerRoot (
						suitShopItem, 
						false);
        
        if (GetComponent<UIPanel> ()) {
            DestroyObject (GetComponent<UIPanel> ());
        }
    }

    /// <summary>
    /// On activation the item image is reset and any UIPanel is removed before the base handler
    /// runs; deactivation repeats the same steps.
    /// </summary>
    protected override void OnActivate () {
        ShopItemImage shopItemImage = null;
        GetComponent (ref shopItemImage, "Panel2/ShopItemImage");
        shopItemImage.Reset();

        if (GetComponent<UIPanel> ()) {
            DestroyObject (GetComponent<UIPanel> ());
        }
        base.OnActivate ();
    }

    protected override void OnDeactivate () {
        ShopItemImage shopItemImage = null;
        GetComponent (ref shopItemImage, "Panel2/ShopItemImage");
        shopItemImage.Reset();

        if (GetComponent<UIPanel> ()) {
            DestroyObject (GetComponent<UIPanel> ());
        }
        base.OnDeactivate ();
    }

    void Update () {
    }
    
    void OnDestroy () {
        // The field is passed by ref, so the helper can update it as it releases the loader.
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
	}

    /// <summary>
    /// Called by the flag loader; it looks up the region background on each call and sets its
    /// texture.
    /// </summary>
    private void SetRegionFlag(Texture flag) {
        UITexture regionBackground = null;
        GetComponent (ref regionBackground, "Panel1/RegionBackground");
        regionBackground.mainTexture = flag;
    }
}
