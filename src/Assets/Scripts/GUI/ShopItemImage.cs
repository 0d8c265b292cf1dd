/*
 * Shows a shop item in a UI texture slot, either as a 2D icon or as a live or captured render from
 * a shop model camera drawing into a RenderTexture. The Init overloads dispatch by item kind.
 * Weapons and model prefabs first try a synchronous render. If that fails, coroutines download the
 * missing content packs while showing progress or an error. Suits either show an icon or dress the
 * shared player model, swap its materials and ease the camera toward the chosen piece. A static
 * _coroutineOwner makes instances take turns through their loading phase, and static loader lists
 * let instances share downloads by id. Cleanup, run before every re-init and on deactivation,
 * restores the player model, parks the render texture for reuse and destroys the camera.
 */
using Zenmetor.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemImage : NUIElement
{
    /// <summary>
    /// Multiplier applied to the main image's local scale when Update sizes the shadow image each
    /// frame.
    /// </summary>
    public float ShadowScale = 1f;
    /// <summary>
    /// Placeholder texture put on the image and shadow whenever no render or icon is shown: by
    /// Cleanup, OnDestroy, SetImageSize during texture recreation, and while the player model is
    /// still loading.
    /// </summary>
    public Texture DefaultTexture;
    /// <summary>
    /// When false, ShowLoadingProgress keeps the tip label hidden; the percentage and ring are
    /// still shown.
    /// </summary>
    public bool ShowLoadingProgressTip = true;
    /// <summary>
    /// When false, ShowError still opens the error panel but leaves its text empty.
    /// </summary>
    public bool ShowNetworkUnavailableMessage = true;
    /// <summary>
    /// Camera prefab that Awake shows at once. InitWithPlayerRoot also needs it, because its 3D
    /// path builds the persistent camera from it.
    /// </summary>
    public ShopModelCameraDDay DefaultShopModelCamera;
    /// <summary>
    /// The three offsets are added to the image's local position in Update to place the shadow
    /// image.
    /// </summary>
    public float ShadowOffsetX;
    public float ShadowOffsetY;
    public float ShadowOffsetZ;
    /// <summary>
    /// Orbit speed of the player-model camera in degrees per second. At 3 the deceleration in
    /// Update is zero, so this start value gives a steady slow spin, and any drag fling decays back
    /// toward ±3 rather than to a stop.
    /// </summary>
    private float _playerRotationMomentum = 3f;
    private UITexture _image;
    private UITexture _shadowImage;
    private UITexture _gridImage;
    private UITexture _glowImage;
    private Transform _errorInfo;
    private UILabel _errorText;
    private Transform _loadingInfo;
    private UILabel _loadingProgressLabel;
    private UISprite _loadingProgressRing;
    private UILabel _loadingProgressTip;
    /// <summary>
    /// Far-off spawn point for shop cameras. GetImmediatePosition flips its signs through all eight
    /// octants so that consecutive cameras do not share a location.
    /// </summary>
    private Vector3 _immediatePosition = new Vector3(20000f, 20000f, 20000f);
    /// <summary>
    /// Render texture parked by Cleanup. CreateRenderTexture reuses it when the size matches and
    /// destroys it otherwise, Reuse promotes it back to the current texture, and OnDestroy releases
    /// it.
    /// </summary>
    private RenderTexture _prevShopModelTexture;
    private RenderTexture _shopModelTexture;
    private ShopModelCameraDDay _shopModelCamera;
    private BoxCollider _imageBoxCollider;
    private GameObject _shopModelPrefab;
    /// <summary>
    /// Original materials of the player renderers that were given the shop material, keyed by
    /// renderer, so Cleanup can put them back.
    /// </summary>
    private Dictionary<Renderer, Material> _cachedPlayerMaterials;
    /// <summary>
    /// Localized format string with a {0} slot for the integer percentage shown by
    /// ShowLoadingProgress.
    /// </summary>
    private string _progressStr;
    /// <summary>
    /// Shared across all instances so two images of the same weapon reuse one in-flight download,
    /// found by weapon id.
    /// </summary>
    private static List<LoadFromCacheOrDownloadWrapper<PlayerWeaponData>> _loaders = new List<LoadFromCacheOrDownloadWrapper<PlayerWeaponData>>();
    private static List<LoadFromCacheOrDownloadWrapper<SuitShopItem>> _suitLoaders = new List<LoadFromCacheOrDownloadWrapper<SuitShopItem>>();
    /// <summary>
    /// Instance whose exclusive loading coroutine currently holds the turn. Other instances wait on
    /// it, and every exit path of an exclusive coroutine, plus Reset, Reuse, the Init methods,
    /// OnDeactivate and OnDestroy, clears it when it refers to this instance.
    /// </summary>
    private static ShopItemImage _coroutineOwner;
    /// <summary>
    /// Static so the last focused suit piece survives across instances and calls;
    /// AnimateChangeFocus uses its current focus as the previous focus of the next transition.
    /// </summary>
    private static ChangeFocusDesc _changeFocusDesc = new ChangeFocusDesc(SuitPieceType.OUTFIT, SuitPieceType.OUTFIT);
    /// <summary>
    /// Camera position currently applied in player-root mode; null until the first focus snaps it
    /// into place.
    /// </summary>
    private Vector3? _currentCameraPos;
    /// <summary>
    /// Position the camera is easing toward; AnimateShopModelCameraFocus sets it back to null once
    /// the remaining step falls to epsilon.
    /// </summary>
    private Vector3? _targetCameraPos;

    public bool isPersistent { get; private set; }

    public bool isBackgroundVisible { get; private set; }

    public bool isInitializedWithPlayerRoot { get; private set; }

    public WeaponShopItem weaponShopItem { get; private set; }

    public SuitShopItem suitItem { get; private set; }

    public ShopModelCameraDDay shopModelCamera
    {
        get
        {
            return _shopModelCamera;
        }
    }

    public UITexture itemImage
    {
        get
        {
            return _image;
        }
    }

    public UITexture itemShadowImage
    {
        get
        {
            return _shadowImage;
        }
    }

    public RenderTexture itemTexture
    {
        get
        {
            return _shopModelTexture;
        }
    }

    public Action onDownloadingComplete { get; set; }

    /// <summary>
    /// True when either a live texture or a parked one exists, so a texture can still be shown
    /// after a Cleanup that only parked it.
    /// </summary>
    public bool hasRenderTexture
    {
        get
        {
            return (_shopModelTexture != null) || (_prevShopModelTexture != null);
        }
    }

    /// <summary>
    /// Full teardown. Cleanup runs while isInitializedWithPlayerRoot still holds its old value, so
    /// player materials and the hidden model are restored before the flag and item references are
    /// cleared.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup();
        HideElements();
        onDownloadingComplete = null;
        weaponShopItem = null;
        suitItem = null;
        isInitializedWithPlayerRoot = false;
        _shopModelPrefab = null;
    }

    /// <summary>
    /// Keeps the last image visible while dropping the camera. Cleanup(true, true) parks the render
    /// texture, shows the default texture and forces a GC; the parked texture is then promoted back
    /// and reassigned. The widget shows the final frame already drawn, because no camera is left to
    /// redraw it.
    /// </summary>
    public void Reuse()
    {
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup(true, true);
        HideElements();
        isPersistent = false;
        isBackgroundVisible = false;

        if (_shopModelTexture == null && _prevShopModelTexture != null)
        {
            _shopModelTexture = _prevShopModelTexture;
            _prevShopModelTexture = null;
        }
        UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
        if (_shadowImage) UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
    }

    /// <summary>
    /// Orbits the player-root camera around PlayerRoot about world up by angle degrees, turning its
    /// facing by the same rotation. The camera is detached from its parent while its world position
    /// is set and reattached afterwards. Any pending target and current focus positions are rotated
    /// too, so the easing in AnimateShopModelCameraFocus continues around the new angle instead of
    /// pulling the camera back.
    /// </summary>
    private void RotatePlayerModel(float angle, bool momentum)
    {
        if (!isInitializedWithPlayerRoot || !_shopModelCamera || !PlayerRoot.Exists) return;

        Vector3 dir = _shopModelCamera.transform.position - PlayerRoot.Instance.transform.position;
        Transform cameraParent = _shopModelCamera.transform.parent;
        _shopModelCamera.transform.parent = null;
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.up);
        Matrix4x4 rotMatrix = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
        dir = rotMatrix.MultiplyVector(dir);
        _shopModelCamera.transform.position = PlayerRoot.Instance.transform.position + dir;
        _shopModelCamera.transform.parent = cameraParent;
        _shopModelCamera.transform.forward = rotMatrix.MultiplyVector(_shopModelCamera.transform.forward);

        if (_targetCameraPos != null)
        {
            dir = _targetCameraPos.Value - PlayerRoot.Instance.transform.position;
            dir = rotMatrix.MultiplyVector(dir);
            _targetCameraPos = PlayerRoot.Instance.transform.position + dir;
        }
        if (_currentCameraPos != null)
        {
            dir = _currentCameraPos.Value - PlayerRoot.Instance.transform.position;
            dir = rotMatrix.MultiplyVector(dir);
            _currentCameraPos = PlayerRoot.Instance.transform.position + dir;
        }
        // Turns this frame's angle into degrees per second for the decay in Update; for example, 2
        // degrees over a 0.016 s frame gives 125.
        if (momentum) _playerRotationMomentum = angle / Time.deltaTime;
    }

    /// <summary>
    /// Horizontal drag becomes a rotation at a quarter degree per pixel, so a 40 pixel drag gives
    /// 10 degrees. In player-root mode the camera orbits and keeps momentum. Otherwise the model
    /// camera rotates its own model by the negated angle.
    /// </summary>
    private void OnDragShopItemImage(GameObject obj, Vector2 delta)
    {
        // Sensitivity constant "0.25" defined by eyeballing;
        float angle = delta.x * 0.25f;

        if (isInitializedWithPlayerRoot)
        {
            RotatePlayerModel(angle, true);
        }
        else if (_shopModelCamera)
        {
            _shopModelCamera.RotateModel(-angle, true);
        }
    }

    /// <summary>
    /// Returns true if this object is, or has just been made, active in the hierarchy. The walk
    /// climbs through objects that are active themselves but inactive in the hierarchy, and stops
    /// at the first one that is switched off itself. For example, with Panel(off) &gt; Row(on) &gt;
    /// this(on), it climbs this, then Row, then Panel, and activates Panel. If this object itself
    /// is off, the loop stops at once and activates it. If the walk runs past the root, it returns
    /// false.
    /// </summary>
    private bool ReactivateHierarchy()
    {
        if (!gameObject.activeInHierarchy)
        {
            Transform parent = transform;
            while (parent && parent.gameObject.activeSelf && !parent.gameObject.activeInHierarchy)
            {
                parent = parent.parent;
            }
            if (parent)
            {
                parent.gameObject.SetActive(true);
                return true;
            }
            return false;
        }
        return true;
    }

    public void Init(ShopConfigItem configItem)
    {
        Init(configItem, null, false, false, false);
    }

    /// <summary>
    /// Picks a display path by item kind; the glow child is turned on only for mystery boxes.
    /// Weapons ignore sizeCoef. Suits always take the 2D icon path, sized 198x279 times sizeCoef,
    /// or 1x1 when no coefficient is given.
    /// </summary>
    public void Init(ShopConfigItem configItem, float? sizeCoef, bool show3DModel, bool persistent, bool showBackground)
    {
        if (configItem is WeaponShopItem)
        {
            Init(configItem as WeaponShopItem, show3DModel, persistent, showBackground);
            if (_glowImage != null)
            {
                _glowImage.gameObject.SetActive(false);
            }
        }
        else if (configItem is MysteryBoxShopItem)
        {
            Init("Currency/mb_icon", "LuckyWheelShopModelCamera", sizeCoef, show3DModel, persistent);
            if (_glowImage != null)
            {
                _glowImage.gameObject.SetActive(true);
            }
        }
        else if (configItem is ConsumableShopItem)
        {
            Init((configItem as ConsumableShopItem).shopIconPath, (configItem as ConsumableShopItem).shopModel, sizeCoef, show3DModel, persistent);
            if (_glowImage != null)
            {
                _glowImage.gameObject.SetActive(false);
            }
        }
        else if (configItem is SuitShopItem)
        {
            float width = (sizeCoef.HasValue ? 198f * sizeCoef.Value : 1f);
            float height = (sizeCoef.HasValue ? 279f * sizeCoef.Value : 1f);
            SetImageSize(width, height);
            InitWithPlayerRoot(configItem as SuitShopItem, false);
            if (_glowImage != null)
            {
                _glowImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps a reward type to an icon and camera pair at index (type - 1). An index at or past the
    /// end of the arrays falls back to index 1; for example, type 2 maps to index 1, and type 7
    /// also gets index 1.
    /// </summary>
    public void Init(RewardType currencyType, float? sizeCoef = default(float?), bool? show3DModel = default(bool?), bool persistent = false)
    {
        string[] strArray = new string[] { "Currency/LuckyWheel_Warcash", "Currency/LuckyWheel_Gold", "Currency/BigGemIcon" };
        string[] strArray2 = new string[] { "SoftShopModelCamera1", "GoldShopModelCamera1", "GemsShopModelCamera1" };
        int index = (int)currencyType - 1;
        if (index >= strArray.Length)
        {
            index = 1;
        }
        Init(strArray[index], strArray2[index], sizeCoef, show3DModel, persistent);
        if (_glowImage != null)
        {
            _glowImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the icon when a 3D model is not requested and the icon loads, sized 430x558 times
    /// sizeCoef. Otherwise it loads the camera prefab from the models folder, sized 400x350 times
    /// sizeCoef, and renders it. If neither the icon path nor the prefab applies, the widget is
    /// left unchanged. Without sizeCoef the image size is not touched.
    /// </summary>
    public void Init(string shopIconName, string modelName, float? sizeCoef, bool? show3DModel, bool persitent)
    {
        Texture2D texture = ResourcesManager.Load<Texture2D>(shopIconName);
        if ((show3DModel == null || !show3DModel.Value) && texture)
        {
            if (sizeCoef != null)
            {
                float width = sizeCoef.HasValue ? 430f * sizeCoef.Value : 1f;
                float height = sizeCoef.HasValue ? 558f * sizeCoef.Value : 1f;
                SetImageSize(width, height, false);
            }
            itemImage.mainTexture = texture;
        }
        else
        {
            if (sizeCoef != null)
            {
                float width = sizeCoef.HasValue ? 400f * sizeCoef.Value : 1f;
                float height = sizeCoef.HasValue ? 350f * sizeCoef.Value : 1f;
                SetImageSize(width, height, false);
            }
            GameObject modelPrefab = Resources.Load("ShopItems/Models/" + modelName, typeof(GameObject)) as GameObject;
            if (modelPrefab)
            {
                ShopModelCameraDDay prefab = modelPrefab.GetComponent<ShopModelCameraDDay>();
                Init(prefab, persitent);
            }
        }
    }

    /// <summary>
    /// Re-initializes the image for a weapon, trying a synchronous render first and falling back to
    /// the download coroutine.
    /// </summary>
    public void Init(WeaponShopItem item, bool show3DModel, bool persistent, bool showBackground)
    {
        isInitializedWithPlayerRoot = false;
        if (_shopModelTexture)
        {
            // The image's local scale stands for its pixel size here. If it no longer matches the
            // texture, the texture is released and destroyed, so a later CreateRenderTexture
            // builds one at the new size.
            if ((Mathf.Abs(_image.cachedTransform.localScale.x - _shopModelTexture.width) > float.Epsilon) || (Mathf.Abs(_image.cachedTransform.localScale.y - _shopModelTexture.height) > float.Epsilon))
            {
                if (_shopModelCamera)
                {
                    _shopModelCamera.camera.targetTexture = null;
                }
                _shopModelTexture.Release();
                Destroy(_shopModelTexture);
                _shopModelTexture = null;
            }
        }
        // Same weapon with a texture of the right size still present: nothing is rebuilt.
        if ((weaponShopItem == item) && (_shopModelTexture != null))
        {
            return;
        }
        // The collider and drag handler are added only once per image, the first time a persistent
        // init happens; _imageBoxCollider marks that this was done.
        if (persistent && (_imageBoxCollider == null))
        {
            _imageBoxCollider = _image.gameObject.AddComponent<BoxCollider>();
            UIEventListener.Get(_image.gameObject).onDrag += new UIEventListener.VectorDelegate(OnDragShopItemImage);
        }

        isBackgroundVisible = showBackground;

        // Any coroutine of this instance is stopped and its claim on the shared turn is released
        // before state is torn down, so a stale coroutine cannot later overwrite the new item.
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup(true, true);
        HideElements();
        weaponShopItem = item;
        isPersistent = persistent;
        // The hierarchy must be active before StartCoroutine, because coroutines cannot be started
        // on an inactive object.
        ReactivateHierarchy();
        // The coroutine runs only when the synchronous path declines: no item, packs not
        // downloaded, or a 3D model requested with no camera path.
        if (!ShowWeaponShopItemImmediately(show3DModel))
        {
            StartCoroutine(ShowWeaponShopItem(show3DModel));
        }
        if (_gridImage)
        {
            _gridImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Renders a camera prefab once, synchronously, and clears any weapon or suit reference. prefab
    /// must be non-null, since its gameObject is read before any check. With persistent false, the
    /// camera is destroyed after the capture and the texture keeps that frame.
    /// </summary>
    public void Init(ShopModelCameraDDay prefab, bool persistent)
    {
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup();
        HideElements();
        _shopModelPrefab = prefab.gameObject;
        weaponShopItem = null;
        suitItem = null;
        isInitializedWithPlayerRoot = false;
        isPersistent = persistent;
        ReactivateHierarchy();
        ShowCustomShopItemImmediately(prefab);
        if (_gridImage)
        {
            _gridImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The "Image" child is required. ShadowImage, Glow, Grid, Error and Loading are optional, and
    /// each later use checks for them. The error and loading labels are looked up only when their
    /// parent child exists.
    /// </summary>
    private void Awake()
    {
        this.GetComponent(ref _image, "Image");

        Transform shadowImageTransform = transform.Find("ShadowImage");
        _shadowImage = shadowImageTransform ? shadowImageTransform.gameObject.GetComponent<UITexture>() : null;

        this.TryGetComponent(ref _glowImage, "Glow");

        Transform gridImageTransform = transform.Find("Grid");
        _gridImage = gridImageTransform ? gridImageTransform.gameObject.GetComponent<UITexture>() : null;

        if (transform.Find("Error") != null)
        {
            this.GetComponent(ref _errorInfo, "Error");
            this.GetComponent(ref _errorText, "Error/ErrorText");
        }
        if (transform.Find("Loading") != null)
        {
            this.GetComponent(ref _loadingInfo, "Loading");
            this.GetComponent(ref _loadingProgressLabel, "Loading/ProgressLabel");
            this.GetComponent(ref _loadingProgressRing, "Loading/ProgressRing");
            this.GetComponent(ref _loadingProgressTip, "Loading/ProgressTip");
        }

        HideElements();

        _progressStr = Strings.GetString("{0}%");
        // Reset is run before any Init, so the default texture and a clean state are in place even
        // when no default camera is configured.
        Reset();
        isInitializedWithPlayerRoot = false;

        if (DefaultShopModelCamera)
        {
            Init(DefaultShopModelCamera, false);
        }
    }

    /// <summary>
    /// Hides the error panel, loading panel and glow; the grid is handled separately by Cleanup and
    /// the Init methods.
    /// </summary>
    private void HideElements()
    {
        if (_errorInfo != null)
        {
            _errorInfo.gameObject.SetActive(false);
        }
        if (_loadingInfo != null)
        {
            _loadingInfo.gameObject.SetActive(false);
        }
        if (_glowImage != null)
        {
            _glowImage.gameObject.SetActive(false);
        }
    }

    protected override void OnActivate()
    {
        HideElements();
        base.OnActivate();
    }

    /// <summary>
    /// Deactivation stops loading and gives up the shared turn. The waiting loops of other
    /// instances also stop waiting once the owner is inactive in the hierarchy.
    /// </summary>
    protected override void OnDeactivate()
    {
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup();
        base.OnDeactivate();
    }

    /// <summary>
    /// Cleanup(false, false) moves the live texture into _prevShopModelTexture, so the release and
    /// destroy that follow it also cover the texture that was current.
    /// </summary>
    private void OnDestroy()
    {
        if (_image)
        {
            UIUtil.SetTexture(_image, DefaultTexture);
        }
        if (_shadowImage)
        {
            UIUtil.SetTexture(_shadowImage, DefaultTexture);
        }
        if (_gridImage)
        {
            _gridImage.gameObject.SetActive(false);
        }
        StopAllCoroutines();
        if (_coroutineOwner == this) _coroutineOwner = null;

        Cleanup(false, false);
        if (_prevShopModelTexture)
        {
            _prevShopModelTexture.Release();
            Destroy(_prevShopModelTexture);
        }
    }

    private void Cleanup()
    {
        Cleanup(false, true);
    }

    /// <summary>
    /// Shared teardown. In player-root mode it puts the original player materials back, removes the
    /// attached weapon and hides the player model. In the other mode, when setDefaultTexture is
    /// set, it shows the default texture and hides the grid. In both modes it detaches the camera
    /// from the render texture, parks that texture for reuse, destroys the camera and, if gc is
    /// set, forces a collection.
    /// </summary>
    private void Cleanup(bool gc, bool setDefaultTexture)
    {
        if (isInitializedWithPlayerRoot && PlayerRoot.Exists)
        {
            if (_cachedPlayerMaterials != null)
            {
                foreach (Renderer renderer in _cachedPlayerMaterials.Keys)
                {
                    if (renderer)
                    {
                        // Renderers destroyed since caching are skipped by the implicit null test
                        // of a destroyed object.
                        renderer.material = _cachedPlayerMaterials[renderer];
                    }
                }
                _cachedPlayerMaterials = null;
            }
            ShowPlayerWeapon(false);

            PlayerRoot.HideModel();
        }

        if (!isInitializedWithPlayerRoot && setDefaultTexture)
        {
            if (_image)
            {
                UIUtil.SetTexture(_image, DefaultTexture);
            }
            if (_shadowImage) UIUtil.SetTexture(_shadowImage, DefaultTexture);
            if (_gridImage) _gridImage.gameObject.SetActive(false);
        }

        if (_shopModelTexture)
        {
            if (_shopModelCamera)
            {
                _shopModelCamera.camera.targetTexture = null;
            }
            // The texture is parked rather than destroyed, so CreateRenderTexture or Reuse can
            // pick it up again without allocating.
            _prevShopModelTexture = _shopModelTexture;
            _shopModelTexture = null;
        }
        if (_shopModelCamera)
        {
            Destroy(_shopModelCamera.gameObject);
            _shopModelCamera = null;
        }
        if (gc)
        {
            GC.Collect();
        }
    }

    /// <summary>
    /// Runs momentum spin and focus easing in player-root mode, then keeps the shadow and grid
    /// images aligned with the main image.
    /// </summary>
    private void Update()
    {
        if (isInitializedWithPlayerRoot)
        {
            AnimateShopModelCameraFocus();
            if (Mathf.Abs(_playerRotationMomentum) > float.Epsilon)
            {
                const float kMaxDragVelocity = 180f;
                const float kMaxMomentumDecelerationCoef = 3.33f;
                const float kMinMomentumDecelerationCoef = 0f;
                // Deceleration grows with speed. At |m| = 3 or below, normalized is 1 and the
                // coefficient is 0; at |m| = 180 or above, normalized is 0 and the coefficient is
                // 3.33. For example, m = 180 at 60 fps loses 180 × 3.33 × 0.0167 ≈ 10 in one
                // frame. Between those bounds the coefficient is 3.33 × (|m| − 3) / 177, so the
                // speed settles toward 3 with its sign kept.
                float normalizedMomentum = Mathf.Clamp01((kMaxDragVelocity - Math.Abs(_playerRotationMomentum)) / (kMaxDragVelocity - 3));
                float decelCoef = kMaxMomentumDecelerationCoef * (1 - normalizedMomentum) + kMinMomentumDecelerationCoef * normalizedMomentum;
                float momentumReduction = Mathf.Max(0f, Mathf.Abs(_playerRotationMomentum * decelCoef) * Time.deltaTime);
                _playerRotationMomentum -= Mathf.Sign(_playerRotationMomentum) * momentumReduction;

                RotatePlayerModel(_playerRotationMomentum * Time.deltaTime, false);
            }
        }

        if (_shadowImage)
        {
            _shadowImage.transform.localPosition = _image.transform.localPosition + new Vector3(ShadowOffsetX, ShadowOffsetY, ShadowOffsetZ);
            _shadowImage.transform.localScale = _image.transform.localScale * ShadowScale;

            if (_shadowImage.mainTexture)
            {
                // Blur offsets span four texels of the shadow texture; for a 512-wide texture,
                // blurX is 4/512 ≈ 0.0078 in UV units.
                float blurX = 4f / _shadowImage.mainTexture.width;
                float blurY = 4f / _shadowImage.mainTexture.height;
                _shadowImage.material.SetVector("_BlurOffsets1", new Vector4(-blurX, blurY, blurX, blurY));
                _shadowImage.material.SetVector("_BlurOffsets2", new Vector4(blurX, -blurY, -blurX, -blurY));
            }
        }

        if (_gridImage)
        {
            // The grid copies the image's scale and sits one unit off the image along local z.
            _gridImage.transform.localPosition = _image.transform.localPosition + new Vector3(0f, 0f, -1f);
            _gridImage.transform.localScale = _image.transform.localScale;
        }
    }

    /// <summary>
    /// Outside player-root mode, the camera is pinned each frame 1000 units along world forward
    /// from this widget. Non-persistent cameras sit 10 units higher, so they do not share a spot
    /// with persistent ones, and this overrides the spawn point GetImmediatePosition gave them.
    /// </summary>
    private void LateUpdate()
    {
        if (_shopModelCamera && !isInitializedWithPlayerRoot)
        {
            _shopModelCamera.transform.position = transform.position + Vector3.forward * 1000f + (isPersistent ? Vector3.zero : Vector3.up * 10f);
        }
    }

    public void SetImageSize(float width, float height)
    {
        SetImageSize(width, height, false);
    }

    /// <summary>
    /// Resizes the image and shadow and rebuilds the render texture at the new size. With reInit it
    /// re-runs whichever init path is active: a weapon (always as 3D), the player root, or the
    /// stored camera prefab. A size within epsilon of the current local scale returns early, even
    /// when reInit is set.
    /// </summary>
    public void SetImageSize(float width, float height, bool reInit)
    {
        float currWidth = _image.cachedTransform.localScale.x;
        float currHeight = _image.cachedTransform.localScale.y;

        if (Mathf.Abs(currWidth - width) <= float.Epsilon && Mathf.Abs(currHeight - height) <= float.Epsilon) return;

        UIUtil.SetSize(_image, width, height);
        if (_shadowImage)
        {
            UIUtil.SetSize(_shadowImage, width, height);
        }
        if (_shopModelTexture)
        {
            // The widgets are pointed at the default texture before the old render texture is
            // destroyed, so they never reference a destroyed texture; the new texture is assigned
            // afterwards.
            UIUtil.SetTexture(_image, DefaultTexture);
            if (_shadowImage)
            {
                UIUtil.SetTexture(_shadowImage, DefaultTexture);
            }
            if (_shopModelCamera)
            {
                _shopModelCamera.camera.targetTexture = null;
            }
            _shopModelTexture.Release();
            Destroy(_shopModelTexture);
            // CreateRenderTexture reads the image's scale, so it must run after the UIUtil.SetSize
            // calls above.
            _shopModelTexture = CreateRenderTexture();

            UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
            if (_shadowImage)
            {
                UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
            }
            if (_shopModelCamera)
            {
                _shopModelCamera.camera.targetTexture = _shopModelTexture;
                _shopModelCamera.camera.aspect = _shopModelTexture.width / (float)_shopModelTexture.height;
            }
        }

        if (reInit)
        {
            if (weaponShopItem != null)
            {
                Init(weaponShopItem, true, isPersistent, isBackgroundVisible);
            }
            else if (isInitializedWithPlayerRoot)
            {
                InitWithPlayerRoot();
            }
            else if (_shopModelPrefab && _shopModelPrefab.GetComponent<ShopModelCameraDDay>())
            {
                Init(_shopModelPrefab.GetComponent<ShopModelCameraDDay>(), isPersistent);
            }
        }
    }

    public bool IsErrorShown()
    {
        return _errorInfo != null && _errorInfo.gameObject.activeSelf;
    }

    /// <summary>
    /// Out-of-disk errors get their own message; every other error shows the generic message with
    /// the numeric error code. The loading panel is swapped for the error panel either way.
    /// </summary>
    private void ShowError(DynamicContent.DLCError dlcError)
    {
        string errorMessage = string.Empty;
        if (dlcError == DynamicContent.DLCError.NoFreeSpaceOnDisk)
            errorMessage = Strings.GetString("YOU'RE OUT OF SPACE! PLEASE REMOVE SOME APPS TO CLEAR UP SPACE ON YOUR DISK AND TRY AGAIN.");
        else
            errorMessage = Strings.GetStringFormat("UNABLE TO DOWNLOAD ASSETS. PLEASE CHECK YOUR INTERNET CONNECTION AND TRY AGAIN. ERROR: {0}", (int)dlcError);

        if (_loadingInfo != null)
        {
            _loadingInfo.gameObject.SetActive(false);
        }
        if (_errorInfo != null)
        {
            _errorInfo.gameObject.SetActive(true);
        }
        if (ShowNetworkUnavailableMessage)
        {
            _errorText.text = errorMessage;
        }
        else
        {
            _errorText.text = string.Empty;
        }
    }

    /// <summary>
    /// progress runs from 0 to 1; 0.437 shows as "43%" after flooring 43.7, while the ring is
    /// filled with the raw fraction.
    /// </summary>
    private void ShowLoadingProgress(float progress)
    {
        if (_errorInfo != null)
        {
            _errorInfo.gameObject.SetActive(false);
        }
        if (_loadingInfo != null)
        {
            _loadingInfo.gameObject.SetActive(true);
        }
        _loadingProgressLabel.text = string.Format(_progressStr, Mathf.FloorToInt(100f * progress).ToString());
        _loadingProgressRing.fillAmount = progress;
        _loadingProgressTip.gameObject.SetActive(ShowLoadingProgressTip);
    }

    /// <summary>
    /// Run from a download's completion callback; it removes every shared loader with that weapon
    /// id, finished or not.
    /// </summary>
    private static void RemoveLoadersForWeapon(string weaponId)
    {
        _loaders.RemoveAll((LoadFromCacheOrDownloadWrapper<PlayerWeaponData> l) =>
        {
            return l.data.Id == weaponId;
        });
    }

    /// <summary>
    /// Returns a loader for the weapon's packs. Finished loaders are pruned first. An unfinished
    /// loader with the same id is reused, so concurrent requests share one download and only a new
    /// loader reports a start to analytics. The new loader's callback reports completion only when
    /// no error is detected, and removes the weapon's loaders either way.
    /// </summary>
    private static LoadFromCacheOrDownloadWrapper<PlayerWeaponData> StartDownload(PlayerWeaponData weaponData)
    {
        _loaders.RemoveAll((LoadFromCacheOrDownloadWrapper<PlayerWeaponData> l) =>
        {
            return (l.asyncFunc.isFinished);
        });
        LoadFromCacheOrDownloadWrapper<PlayerWeaponData> loader = _loaders.Find((LoadFromCacheOrDownloadWrapper<PlayerWeaponData> l) =>
        {
            return l.data.Id == weaponData.Id;
        });
        if (loader == null)
        {
            string id = weaponData.Id;
            GameAnalytics.DLCStarted(id);
            loader = new LoadFromCacheOrDownloadWrapper<PlayerWeaponData>(id, weaponData, delegate(DynamicContent.IPackListHandlerLoadFromCacheOrDownload l)
            {
                if (DynamicContent.DLCErrorDetector.Detect(l) == DynamicContent.DLCError.None)
                {
                    GameAnalytics.DLCCompleted(id);
                }
                RemoveLoadersForWeapon(id);
            });
            _loaders.Add(loader);
        }
        return loader;
    }

    private static void RemoveLoadersForSuit(string bundleId)
    {
        _suitLoaders.RemoveAll((LoadFromCacheOrDownloadWrapper<SuitShopItem> l) =>
        {
            return l.data.id == bundleId;
        });
    }

    /// <summary>
    /// The same scheme as the weapon overload, applied to suit bundles keyed by the suit item's id.
    /// </summary>
    private static LoadFromCacheOrDownloadWrapper<SuitShopItem> StartDownload(SuitShopItem suitShopItem)
    {
        _suitLoaders.RemoveAll((LoadFromCacheOrDownloadWrapper<SuitShopItem> l) =>
        {
            return (l.asyncFunc.isFinished);
        });
        LoadFromCacheOrDownloadWrapper<SuitShopItem> loader = _suitLoaders.Find((LoadFromCacheOrDownloadWrapper<SuitShopItem> l) =>
        {
            return l.data.id == suitShopItem.id;
        });
        if (loader == null)
        {
            string bundleId = suitShopItem.id;
            GameAnalytics.DLCStarted(bundleId);
            loader = new LoadFromCacheOrDownloadWrapper<SuitShopItem>(bundleId, suitShopItem, delegate(DynamicContent.IPackListHandlerLoadFromCacheOrDownload l)
            {
                if (DynamicContent.DLCErrorDetector.Detect(l) == DynamicContent.DLCError.None)
                {
                    GameAnalytics.DLCCompleted(bundleId);
                }
                RemoveLoadersForSuit(bundleId);
            });
            _suitLoaders.Add(loader);
        }
        return loader;
    }

    /// <summary>
    /// One-shot: the handler is invoked through a local copy and then cleared, so it runs at most
    /// once per assignment.
    /// </summary>
    private void HandleDownloadingComplete()
    {
        if (onDownloadingComplete != null)
        {
            Action onDownloadingComplete = this.onDownloadingComplete;
            onDownloadingComplete();
            this.onDownloadingComplete = null;
        }
    }

    /// <summary>
    /// Size comes from the image scale, clamped to 128..2048 per side. Scale 400x350 gives 400x350,
    /// scale 60x3000 gives 128x2048, and no image gives 128x128. A parked texture of exactly that
    /// size is reused; a parked texture of any other size is destroyed. New textures use a 32-bit
    /// depth buffer and ARGB32 color, and 8x antialiasing is applied when the quality setting
    /// enables it.
    /// </summary>
    private RenderTexture CreateRenderTexture()
    {
        Vector3 scale = _image ? _image.transform.localScale : Vector3.zero;
        int width = Mathf.Max(128, Mathf.Abs((int)scale.x));
        int height = Mathf.Max(128, Mathf.Abs((int)scale.y));
        width = Mathf.Min(width, 2048);
        height = Mathf.Min(height, 2048);

        RenderTexture result = null;
        if (_prevShopModelTexture && _prevShopModelTexture.width == width && _prevShopModelTexture.height == height)
        {
            result = _prevShopModelTexture;
            _prevShopModelTexture = null;
        }
        else
        {
            if (_prevShopModelTexture)
            {
                Destroy(_prevShopModelTexture);
                _prevShopModelTexture = null;
            }
            result = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
        }
        if (NormandyQualityRenderSettings.AntialiasingEnabled)
        {
            result.antiAliasing = 8;
        }
        return result;
    }

    /// <summary>
    /// Entry coroutine that waits for this instance's turn. If this instance already holds the
    /// turn, it exits. If another instance holds it, it shows 0% and polls every end of frame until
    /// that owner is gone or inactive in the hierarchy. It then claims the turn and starts the
    /// exclusive part as a separate coroutine.
    /// </summary>
    private IEnumerator ShowWeaponShopItem(bool show3DModel)
    {
        if (_coroutineOwner == this) yield break;

        if (_coroutineOwner)
        {
            ShowLoadingProgress(0f);

            var endOfFrame = new WaitForEndOfFrame();
            // _coroutineOwner may be closed elsewhere, its coroutine stopped, while it still holds the reference
            while (_coroutineOwner && _coroutineOwner.gameObject.activeInHierarchy)
            {
                yield return endOfFrame;
            }
        }
        _coroutineOwner = this;
        StartCoroutine(ShowWeaponShopItemExclusive(show3DModel));
    }

    /// <summary>
    /// Exclusive phase for a weapon. It downloads packs if needed, polling progress every 0.1 s,
    /// then renders the camera into the texture or shows the icon. Every exit releases the shared
    /// turn. Paths that end in an error also drop onDownloadingComplete without calling it;
    /// successful paths call it once.
    /// </summary>
    private IEnumerator ShowWeaponShopItemExclusive(bool show3DModel)
    {
        if (weaponShopItem == null)
        {
            _coroutineOwner = null;
            HandleDownloadingComplete();
            yield break;
        }
        // Wait for the end of the frame so any other callers of Init other than UpgradeableIconContainter have a chance to have
        // Init called on them before we call ReactivateHierarchy. Calling ReactivateHierarchy, or SetActive causes Awake to be
        // called on them. This is a problem because, for UpgradableIconContainer at least, GetComponent is called in awake, which
        // causes the game objects properties to be accessed, and the js-file remapping causes an exception to be thrown. 

        yield return new WaitForEndOfFrame();

        // WeaponManager returns the weapon's data by id; ArePacksReady tells whether its content
        // is already on the device.
        var weaponData = WeaponManager.Instance.GetWeaponById(weaponShopItem.id);
        bool areWeaponPacksAvailable = weaponData.ArePacksReady();

        if (!areWeaponPacksAvailable)
        {
            // With packs missing and no network reachable, it fails at once without starting a
            // download.
            if (!Utils.IsNetworkReachable())
            {
                onDownloadingComplete = null;
                ShowError(DynamicContent.DLCError.NetworkIsNotReachable);
                _coroutineOwner = null;
                yield break;
            }

            var loader = StartDownload(weaponData);
            while (!loader.asyncFunc.isFinished)
            {
                if (loader.progress != null)
                {
                    ShowLoadingProgress(loader.progress.aggregatedProgress);
                }
                yield return new WaitForSeconds(0.1f);
            }
            DynamicContent.DLCError dlcError = DynamicContent.DLCErrorDetector.Detect(loader.asyncFunc);
            if (dlcError != DynamicContent.DLCError.None)
            {
                Debug.Log("!!!!!!!!!!!!!!!!! dlcError != DLCError.None");
                ShowError(dlcError);
                onDownloadingComplete = null;
                _coroutineOwner = null;
                yield break;
            }

            yield return new WaitForEndOfFrame();

            // Readiness is checked again after the download; if packs are still not ready, the 3D
            // camera and the icon are both skipped below.
            areWeaponPacksAvailable = weaponData.ArePacksReady();
            Debug.Log("!!!!!!!!!!!!!!!!! areWeaponPacksAvailable = weaponData.ArePacksReady()");
        }

        if (_loadingInfo != null)
        {
            _loadingInfo.gameObject.SetActive(false);
        }
        if (show3DModel)
        {
            if (areWeaponPacksAvailable && !string.IsNullOrEmpty(weaponData.ShopModelCameraPath))
            {
                if (!_shopModelTexture)
                {
                    _shopModelTexture = CreateRenderTexture();
                }
                GameObject cameraObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(weaponData.ShopModelCameraPath);
                // Each spawned camera gets the next far-away octant from GetImmediatePosition.
                cameraObject.transform.position = GetImmediatePosition();
                _shopModelCamera = cameraObject.GetComponent<ShopModelCameraDDay>();
                _shopModelCamera.camera.targetTexture = _shopModelTexture;
                _shopModelCamera.camera.aspect = _shopModelTexture.width / (float)_shopModelTexture.height;
            }
            if (!isBackgroundVisible && _shopModelCamera)
            {
                _shopModelCamera.DestroyBackground();
            }
            
            // Waiting one end of frame lets the camera render into the texture before the widgets
            // are pointed at it.
            yield return new WaitForEndOfFrame();

            UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
            if (_shadowImage)
            {
                UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
            }
            // After that first frame the background is removed regardless of isBackgroundVisible,
            // so it can appear only in frames rendered before this point.
            if (_shopModelCamera)
            {
                _shopModelCamera.DestroyBackground();
            }
            if (isPersistent)
            {
                _coroutineOwner = null;
                HandleDownloadingComplete();
                yield break;
            }
            // Non-persistent images keep only the captured frame: the camera is destroyed and the
            // texture keeps its last contents.
            if (_shopModelCamera != null)
            {
                Destroy(_shopModelCamera.gameObject);
                _shopModelCamera = null;
            }
            _coroutineOwner = null;
            HandleDownloadingComplete();
            yield break;
        }
        if (areWeaponPacksAvailable)
        {
            Texture2D iconTexture = null;
            if (string.IsNullOrEmpty(weaponData.ShopIconPath))
            {
                iconTexture = ResourcesManager.Load<Texture2D>("Austen/Store/AustenIcon");
            }
            else
            {
                iconTexture = ResourcesManager.Load<Texture2D>(weaponData.ShopIconPath);
            }
            if (iconTexture)
            {
                UIUtil.SetTexture(_image, (Texture)iconTexture);
                if (_shadowImage)
                {
                    UIUtil.SetTexture(_shadowImage, (Texture)iconTexture);
                }
            }
        }
        _coroutineOwner = null;
        HandleDownloadingComplete();
    }

    /// <summary>
    /// Cycles the spawn point through the eight sign combinations of (±20000, ±20000, ±20000), with
    /// z as bit 0, y as bit 1 and x as bit 2. Starting from all positive (bits 0), the first call
    /// gives bits 1, that is (20000, 20000, -20000); the next gives bits 2, that is (20000, -20000,
    /// 20000). After bits 7 it wraps to all positive.
    /// </summary>
    private Vector3 GetImmediatePosition()
    {
        // Encode the current sign of each coordinate as one bit
        int signBits = ((_immediatePosition.z < 0) ? 1 : 0) +
            (((_immediatePosition.y < 0) ? 1 : 0) << 1) +
            (((_immediatePosition.x < 0) ? 1 : 0) << 2);

        // Advance to the next of the 8 sign combinations
        signBits = (signBits < 7) ? signBits + 1 : 0;

        // Update each coordinate with the next sign
        _immediatePosition.x = (Mathf.Abs(_immediatePosition.x) * ((signBits & 0x4) == 0 ? 1f : -1f));
        _immediatePosition.y = (Mathf.Abs(_immediatePosition.y) * ((signBits & 0x2) == 0 ? 1f : -1f));
        _immediatePosition.z = (Mathf.Abs(_immediatePosition.z) * ((signBits & 0x1) == 0 ? 1f : -1f));

        return _immediatePosition;
    }

    /// <summary>
    /// Synchronous render or icon. It returns false, so the caller starts the coroutine, when there
    /// is no item, packs are missing, or a 3D model is requested with no camera path. It returns
    /// true even if the icon fails to load, leaving the image as it was.
    /// </summary>
    private bool ShowWeaponShopItemImmediately(bool show3DModel)
    {
        if (weaponShopItem == null)
        {
            return false;
        }
        var weaponData = WeaponManager.Instance.GetWeaponById(weaponShopItem.id);
        bool packsAreAvailable = weaponData.ArePacksReady();
        if (!packsAreAvailable)
        {
            return false;
        }
        if (show3DModel)
        {
            if (string.IsNullOrEmpty(weaponData.ShopModelCameraPath))
            {
                return false;
            }
            if (!_shopModelTexture)
            {
                _shopModelTexture = CreateRenderTexture();
            }
            GameObject cameraObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(weaponData.ShopModelCameraPath);
            cameraObject.transform.position = GetImmediatePosition();
            // The camera's original mask is saved here and restored after the one-off render, once
            // the overridden layers are put back.
            int curCullingMask = cameraObject.GetComponent<ShopModelCameraDDay>().camera.cullingMask;
            cameraObject.GetComponent<ShopModelCameraDDay>().OverrideLayers(Const.DefaultLayer, Const.PlayerLayer);
            _shopModelCamera = cameraObject.GetComponent<ShopModelCameraDDay>();
            _shopModelCamera.camera.targetTexture = _shopModelTexture;
            _shopModelCamera.camera.aspect = _shopModelTexture.width / (float)_shopModelTexture.height;
            // For the manual render, the DefaultLayer bit is removed from the mask and the
            // PlayerLayer bit is added, matching the layer override applied just above.
            _shopModelCamera.camera.cullingMask = _shopModelCamera.camera.cullingMask & (~(1 << Const.DefaultLayer)); // Exclude one
            _shopModelCamera.camera.cullingMask = _shopModelCamera.camera.cullingMask | (1 << Const.PlayerLayer); // Include other
            // The texture's old color and depth are marked discardable before the camera draws
            // over them.
            _shopModelTexture.DiscardContents(true, true);
            if (!isBackgroundVisible)
            {
                _shopModelCamera.DestroyBackground();
            }
            // Render() draws one frame right away, which lets this path skip the end-of-frame wait
            // the coroutine needs.
            _shopModelCamera.Render();
            cameraObject.GetComponent<ShopModelCameraDDay>().RestoreLayers();
            _shopModelCamera.camera.cullingMask = curCullingMask;
            _shopModelCamera.DestroyBackground();
            UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
            if (_shadowImage)
            {
                UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
            }
            if (isPersistent)
            {
                return true;
            }
            if (_shopModelCamera != null)
            {
                // Destroy only takes effect after the current frame, so the camera still exists
                // until then. Its culling mask is zeroed first so it draws no objects in that
                // time.
                _shopModelCamera.camera.cullingMask = 0;
                Destroy(_shopModelCamera.gameObject);
                _shopModelCamera = null;
            }
            return true;
        }
        Texture2D iconTexture = null;
        if (string.IsNullOrEmpty(weaponData.ShopIconPath))
        {
            iconTexture = ResourcesManager.Load<Texture2D>("Austen/Store/AustenIcon");
        }
        else
        {
            iconTexture = ResourcesManager.Load<Texture2D>(weaponData.ShopIconPath);
        }
        if (iconTexture)
        {
            UIUtil.SetTexture(_image, (Texture)iconTexture);
            if (_shadowImage)
            {
                UIUtil.SetTexture(_shadowImage, (Texture)iconTexture);
            }
        }
        return true;
    }

    /// <summary>
    /// Turn-taking entry for custom prefabs. Unlike the weapon variant, it waits for as long as any
    /// owner reference is set, whether or not that owner is active.
    /// </summary>
    private IEnumerator ShowCustomShopItem(ShopModelCameraDDay itemPrefab)
    {
        if (_coroutineOwner == this) yield break;

        if (_coroutineOwner)
        {
            var endOfFrame = new WaitForEndOfFrame();
            while (_coroutineOwner)
            {
                yield return endOfFrame;
            }
        }
        _coroutineOwner = this;
        StartCoroutine(ShowCustomShopItemExclusive(itemPrefab));
    }

    /// <summary>
    /// Coroutine form of the custom prefab render. It clears the camera background to transparent
    /// black, waits one frame for the camera to draw, then assigns the texture. Non-persistent
    /// images destroy the camera afterwards.
    /// </summary>
    private IEnumerator ShowCustomShopItemExclusive(ShopModelCameraDDay itemPrefab)
    {
        if (itemPrefab == null)
        {
            _coroutineOwner = null;
            yield break;
        }
        yield return new WaitForEndOfFrame();

        if (!_shopModelTexture)
        {
            _shopModelTexture = CreateRenderTexture();
        }

        var cameraObject = Instantiate(itemPrefab.gameObject) as GameObject;
        _shopModelCamera = cameraObject.GetComponent<ShopModelCameraDDay>();
        _shopModelCamera.camera.backgroundColor = Util.ColorFromBytes(0, 0, 0, 0);
        _shopModelCamera.camera.targetTexture = _shopModelTexture;
        _shopModelCamera.camera.aspect = _shopModelTexture.width / (float)_shopModelTexture.height;

        yield return new WaitForEndOfFrame();

        UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
        if (_shadowImage)
        {
            UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
        }

        if (isPersistent)
        {
            _coroutineOwner = null;
            yield break;
        }
        if (_shopModelCamera != null)
        {
            Destroy(_shopModelCamera.gameObject);
            _shopModelCamera = null;
        }
        _coroutineOwner = null;
    }

    /// <summary>
    /// Synchronous custom prefab render. During the single Render() call only the PlayerLayer is
    /// drawn, and layers and mask are restored afterwards. The clear color is fully transparent, so
    /// the widget shows only the model. A null prefab leaves everything unchanged.
    /// </summary>
    private void ShowCustomShopItemImmediately(ShopModelCameraDDay itemPrefab)
    {
        if (itemPrefab == null)
        {
            return;
        }
        if (!_shopModelTexture)
        {
            _shopModelTexture = CreateRenderTexture();
        }
        var cameraObject = Instantiate(itemPrefab.gameObject) as GameObject;
        int curCullingMask = cameraObject.GetComponent<ShopModelCameraDDay>().camera.cullingMask;
        cameraObject.GetComponent<ShopModelCameraDDay>().OverrideLayers(Const.DefaultLayer, Const.PlayerLayer);
        _shopModelCamera = cameraObject.GetComponent<ShopModelCameraDDay>();
        _shopModelCamera.camera.backgroundColor = Util.ColorFromBytes(0, 0, 0, 0);
        _shopModelCamera.camera.targetTexture = _shopModelTexture;
        _shopModelCamera.camera.aspect = _shopModelTexture.width / (float)_shopModelTexture.height;
        _shopModelCamera.camera.cullingMask = (1 << Const.PlayerLayer);
        _shopModelCamera.Render();
        cameraObject.GetComponent<ShopModelCameraDDay>().RestoreLayers();
        _shopModelCamera.camera.cullingMask = curCullingMask;
        UIUtil.SetTexture(_image, (Texture)_shopModelTexture);
        if (_shadowImage)
        {
            UIUtil.SetTexture(_shadowImage, (Texture)_shopModelTexture);
        }
        if (isPersistent)
        {
            return;
        }
        if (_shopModelCamera != null)
        {
            Destroy(_shopModelCamera.gameObject);
            _shopModelCamera = null;
        }
    }

    public void SynchronizePrefab()
    {
    }

    public void SynchronizeAllShopModelCameraPrefabs()
    {
    }

    /// <summary>
    /// Builds a fresh material on the shop shader, carrying over the source's main texture and any
    /// bump map. Specular and rim powers are fixed at 9, and the ambient color is a quarter of the
    /// way from black to white, that is (0.25, 0.25, 0.25, 1).
    /// </summary>
    private Material CreatePlayerShopMaterial(Material source)
    {
        var result = new Material(Shader.Find("Shop Screen Weapon"));
        result.mainTexture = source.mainTexture;

        if (source.GetTexture("_BumpMap"))
        {
            result.SetTexture("_BumpMap", source.GetTexture("_BumpMap"));
        }

        result.SetFloat("_SpecularPower", 9f);
        result.SetFloat("_RimPower", 9f);
        result.SetColor("_AmbientColor", Color.Lerp(Color.black, Color.white, 0.25f));
        return result;
    }

    /// <summary>
    /// Returns null for a piece with no model path; otherwise it returns whatever ResourcesManager
    /// loads from that path.
    /// </summary>
    private GameObject LoadSuitShopItemModelPrefab(SuitShopItem suitShopItem)
    {
        if (string.IsNullOrEmpty(suitShopItem.modelPath))
        {
            return null;
        }
        var result = ResourcesManager.Load<GameObject>(suitShopItem.modelPath);
        return result;
    }

    /// <summary>
    /// Shows the player in the currently equipped pieces, with the whole outfit in focus.
    /// </summary>
    public void InitWithPlayerRoot()
    {
        InitWithPlayerRoot(null, true);
    }

    /// <summary>
    /// Without a 3D model, the suit is shown as an icon and player-root mode is left off. With a 3D
    /// model, it needs a default camera and an existing PlayerRoot; if either is missing, nothing
    /// changes. Init(DefaultShopModelCamera, true) runs first: its Cleanup restores the player
    /// model from any previous dressing, and it creates the persistent camera that
    /// OrganizeAndShowPlayerRoot positions. That Init also clears suitItem and the player-root
    /// flag, so both are set after it.
    /// </summary>
    public void InitWithPlayerRoot(SuitShopItem item, bool show3DModel)
    {
        if (!show3DModel)
        {
            suitItem = item;
            isInitializedWithPlayerRoot = false;
            if (!ShowSuitShopItemImmediatly2D(item))
            {
                StartCoroutine(ShowSuitShopItem2D(item));
            }
        }
        else if (DefaultShopModelCamera && PlayerRoot.Exists)
        {
            Init(DefaultShopModelCamera, true);

            isInitializedWithPlayerRoot = true;
            suitItem = item;
            // A null item focuses the whole outfit; otherwise the focus is the item's own piece
            // type.
            SuitPieceType focusType = (item == null) ? SuitPieceType.OUTFIT : item.pieceType;
            SuitShopItem helmetShopItem = null;
            SuitShopItem headShopItem = null;
            SuitShopItem chestShopItem = null;
            SuitShopItem legsShopItem = null;

            if (item == null)
            {
                helmetShopItem = MainSingleton.PlayerData.EquippedHelmet;
                headShopItem = MainSingleton.PlayerData.EquippedHead;
                chestShopItem = MainSingleton.PlayerData.EquippedChest;
                legsShopItem = MainSingleton.PlayerData.EquippedLegs;
            }
            else if (item.pieceType == SuitPieceType.OUTFIT)
            {
                // For an outfit, each of the four piece slots is filled with the shop suit item
                // whose outfitId equals the outfit's id and whose pieceType matches the slot.
                var suitShopItems = MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>();
                Func<SuitPieceType, SuitShopItem> findSuitPiece = delegate(SuitPieceType suitPieceType)
                {
                    int index = suitShopItems.FindIndex(delegate(SuitShopItem suitShopItem)
                    {
                        return (suitShopItem.outfitId == item.id) && (suitShopItem.pieceType == suitPieceType);
                    });
                    return suitShopItems[index];
                };

                helmetShopItem = findSuitPiece(SuitPieceType.HELMET);
                headShopItem = findSuitPiece(SuitPieceType.HEAD);
                chestShopItem = findSuitPiece(SuitPieceType.CHEST);
                legsShopItem = findSuitPiece(SuitPieceType.LEGS);
            }
            else
            {
                // A single piece replaces its own slot, and the other three slots keep what the
                // player has equipped; for example, a CHEST item shows with the equipped helmet,
                // head and legs.
                helmetShopItem = (item.pieceType == SuitPieceType.HELMET) ? item : MainSingleton.PlayerData.EquippedHelmet;
                headShopItem = (item.pieceType == SuitPieceType.HEAD) ? item : MainSingleton.PlayerData.EquippedHead;
                chestShopItem = (item.pieceType == SuitPieceType.CHEST) ? item : MainSingleton.PlayerData.EquippedChest;
                legsShopItem = (item.pieceType == SuitPieceType.LEGS) ? item : MainSingleton.PlayerData.EquippedLegs;
            }

            // As in the weapon path, the drag collider and handler are attached only on the first
            // persistent init.
            if (isPersistent && (_imageBoxCollider == null))
            {
                _imageBoxCollider = _image.gameObject.AddComponent<BoxCollider>();
                UIEventListener.Get(_image.gameObject).onDrag += OnDragShopItemImage;
            }

            if (!ShowPlayerRootImmediatly(focusType, helmetShopItem, headShopItem, chestShopItem, legsShopItem))
            {
                // While pieces download, the image shows the default texture;
                // ShowPlayerRootExclusive sets the render texture once the model is dressed.
                _image.mainTexture = DefaultTexture;
                StartCoroutine(ShowPlayerRoot(focusType, helmetShopItem, headShopItem, chestShopItem, legsShopItem));
            }
        }
    }

    /// <summary>
    /// Returns true once the item's packs are ready, even if no icon loads. When no icon path is
    /// set, a built-in icon is picked by piece type; OUTFIT and any other type fall back to
    /// DefaultTexture.
    /// </summary>
    private bool ShowSuitShopItemImmediatly2D(SuitShopItem suitShopItem)
    {
        if (suitShopItem.ArePacksReady())
        {
            Texture iconTexture = null;
            if (string.IsNullOrEmpty(suitShopItem.iconPath))
            {
                switch (suitShopItem.pieceType)
                {
                    case SuitPieceType.HEAD:
                        iconTexture = ResourcesManager.Load<Texture2D>("DefaultIcons/American_Face");
                        break;
                    case SuitPieceType.HELMET:
                        iconTexture = ResourcesManager.Load<Texture2D>("DefaultIcons/American_head");
                        break;
                    case SuitPieceType.CHEST:
                        iconTexture = ResourcesManager.Load<Texture2D>("DefaultIcons/American_jacket");
                        break;
                    case SuitPieceType.LEGS:
                        iconTexture = ResourcesManager.Load<Texture2D>("DefaultIcons/American_legs");
                        break;
                    default:
                        iconTexture = DefaultTexture;
                        break;
                }
            }
            else
            {
                iconTexture = ResourcesManager.Load<Texture2D>(suitShopItem.iconPath);
            }
            if (iconTexture)
            {
                UIUtil.SetTexture(_image, iconTexture);
                if (_shadowImage)
                {
                    UIUtil.SetTexture(_shadowImage, iconTexture);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dresses and shows the player immediately only when all four pieces are already on the
    /// device; otherwise it returns false and the caller starts ShowPlayerRoot.
    /// </summary>
    private bool ShowPlayerRootImmediatly(SuitPieceType focusType, SuitShopItem helmetShopItem, SuitShopItem headShopItem, SuitShopItem chestShopItem, SuitShopItem legsShopItem)
    {
        if (helmetShopItem.ArePacksReady() && headShopItem.ArePacksReady() && chestShopItem.ArePacksReady() && legsShopItem.ArePacksReady())
        {
            var helmet = LoadSuitShopItemModelPrefab(helmetShopItem);
            var head = LoadSuitShopItemModelPrefab(headShopItem);
            var chest = LoadSuitShopItemModelPrefab(chestShopItem);
            var legs = LoadSuitShopItemModelPrefab(legsShopItem);
            OrganizeAndShowPlayerRoot(focusType, helmet, head, chest, legs);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turn-taking entry for suit icons. A stale owner that is disabled or inactive is dropped
    /// before waiting, so this path does not stall behind it.
    /// </summary>
    private IEnumerator ShowSuitShopItem2D(SuitShopItem suitShopItem)
    {
        if (_coroutineOwner == this) yield break;

        // _coroutineOwner may be destroyed elsewhere but its reference here is still not null
        if (_coroutineOwner != null && (!_coroutineOwner.enabled || !_coroutineOwner.gameObject.activeInHierarchy || !_coroutineOwner.gameObject.activeSelf))
            _coroutineOwner = null;

        if (_coroutineOwner)
        {
            var endOfFrame = new WaitForEndOfFrame();
            while (_coroutineOwner && _coroutineOwner.gameObject.activeInHierarchy)
            {
                yield return endOfFrame;
            }
        }
        _coroutineOwner = this;
        StartCoroutine(ShowSuitShopItemExclusive2D(suitShopItem));
    }

    /// <summary>
    /// Exclusive phase for a suit icon: it downloads the bundle if needed, then shows the icon once
    /// the packs are ready. Errors drop the completion callback; success calls it after one more
    /// frame.
    /// </summary>
    private IEnumerator ShowSuitShopItemExclusive2D(SuitShopItem suitShopItem)
    {
        yield return new WaitForEndOfFrame();

        if (!suitShopItem.ArePacksReady())
        {
            if (!Utils.IsNetworkReachable())
            {
                onDownloadingComplete = null;
                ShowError(DynamicContent.DLCError.NetworkIsNotReachable);
                _coroutineOwner = null;
                yield break;
            }
            LoadFromCacheOrDownloadWrapper<SuitShopItem> loader = StartDownload(suitShopItem);
            while (!loader.asyncFunc.isFinished)
            {
                if (loader.progress != null)
                {
                    ShowLoadingProgress(loader.progress.aggregatedProgress);
                }
                yield return new WaitForSeconds(0.1f);
            }
            DynamicContent.DLCError dlcError = DynamicContent.DLCErrorDetector.Detect(loader.asyncFunc);
            if (dlcError != DynamicContent.DLCError.None)
            {
                Debug.Log("!!!!!!!!!!!!!!!!! dlcError != DLCError.None");
                ShowError(dlcError);
                onDownloadingComplete = null;
                _coroutineOwner = null;
                yield break;
            }

            yield return new WaitForEndOfFrame();

            // This branch reads the loading panel without a null check, unlike the weapon path.
            _loadingInfo.gameObject.SetActive(false);
        }

        if (suitShopItem.ArePacksReady())
        {
            ShowSuitShopItemImmediatly2D(suitShopItem);
        }

        yield return new WaitForEndOfFrame();

        _coroutineOwner = null;
        HandleDownloadingComplete();
    }

    /// <summary>
    /// Turn-taking entry for the dressed player model; it shows 0% while waiting behind another
    /// owner, as the weapon entry does.
    /// </summary>
    private IEnumerator ShowPlayerRoot(SuitPieceType focusType, SuitShopItem helmetShopItem, SuitShopItem headShopItem, SuitShopItem chestShopItem, SuitShopItem legsShopItem)
    {
        if (_coroutineOwner == this) yield break;

        if (_coroutineOwner)
        {
            ShowLoadingProgress(0f);
            var endOfFrame = new WaitForEndOfFrame();
            while (_coroutineOwner && _coroutineOwner.gameObject.activeInHierarchy)
            {
                yield return endOfFrame;
            }
        }
        _coroutineOwner = this;
        StartCoroutine(ShowPlayerRootExclusive(focusType, helmetShopItem, headShopItem, chestShopItem, legsShopItem));
    }

    /// <summary>
    /// Exclusive phase for the dressed player model. It downloads every missing piece, then dresses
    /// and shows the model, then calls the completion handler.
    /// </summary>
    private IEnumerator ShowPlayerRootExclusive(SuitPieceType focusType, SuitShopItem helmetShopItem, SuitShopItem headShopItem, SuitShopItem chestShopItem, SuitShopItem legsShopItem)
    {
        yield return new WaitForEndOfFrame();

        Func<bool> AreAllPacksReady = delegate
        {
            return helmetShopItem.ArePacksReady() && headShopItem.ArePacksReady()
                && chestShopItem.ArePacksReady() && legsShopItem.ArePacksReady();
        };

        if (!AreAllPacksReady())
        {
            List<SuitShopItem> itemsToLoad = new List<SuitShopItem>();

            // Collects each piece that still needs a download once, skipping null and duplicate
            // pieces, so a bundle shared by two slots is fetched a single time.
            Action<SuitShopItem> SelectBundleToLoad = delegate(SuitShopItem suitShopItem)
            {
                if (suitShopItem != null && !suitShopItem.ArePacksReady() && !itemsToLoad.Contains(suitShopItem))
                {
                    itemsToLoad.Add(suitShopItem);
                }
            };

            SelectBundleToLoad(helmetShopItem);
            SelectBundleToLoad(headShopItem);
            SelectBundleToLoad(chestShopItem);
            SelectBundleToLoad(legsShopItem);

            if (!Utils.IsNetworkReachable())
            {
                onDownloadingComplete = null;
                ShowError(DynamicContent.DLCError.NetworkIsNotReachable);
                _coroutineOwner = null;
                yield break;
            }

            // Pieces download one after another, and the progress display restarts from each
            // loader's own progress. The first failed piece shows its error and ends the whole
            // coroutine.
            for (int i = 0; i < itemsToLoad.Count; ++i)
            {
                LoadFromCacheOrDownloadWrapper<SuitShopItem> loader = StartDownload(itemsToLoad[i]);
                while (!loader.asyncFunc.isFinished)
                {
                    if (loader.progress != null)
                    {
                        ShowLoadingProgress(loader.progress.aggregatedProgress);
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                DynamicContent.DLCError dlcError = DynamicContent.DLCErrorDetector.Detect(loader.asyncFunc);
                if (dlcError != DynamicContent.DLCError.None)
                {
                    Debug.Log("!!!!!!!!!!!!!!!!! dlcError != DLCError.None");
                    ShowError(dlcError);
                    onDownloadingComplete = null;
                    _coroutineOwner = null;
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        if (_loadingInfo != null)
        {
            _loadingInfo.gameObject.SetActive(false);
        }

        // Readiness is checked again after downloading. The model is dressed only if all four
        // pieces are present; otherwise the image keeps the default texture.
        if (AreAllPacksReady())
        {
            GameObject helmet = LoadSuitShopItemModelPrefab(helmetShopItem);
            GameObject head = LoadSuitShopItemModelPrefab(headShopItem);
            GameObject chest = LoadSuitShopItemModelPrefab(chestShopItem);
            GameObject legs = LoadSuitShopItemModelPrefab(legsShopItem);
            OrganizeAndShowPlayerRoot(focusType, helmet, head, chest, legs);
            _image.mainTexture = (Texture)_shopModelTexture;
        }

        yield return new WaitForEndOfFrame();

        _coroutineOwner = null;
        HandleDownloadingComplete();
    }

    /// <summary>
    /// With flag true and an empty weapon attach point, it instantiates the player's machine gun
    /// model, or a fallback model when that weapon is missing or not downloaded. It moves the
    /// model's free weapon child onto the attach point, resets its local transform, and destroys
    /// the rest of the instance. With flag false it clears the attach point. Nothing happens unless
    /// MainSingleton exists.
    /// </summary>
    private void ShowPlayerWeapon(bool flag)
    {
        if (MainSingleton.Exists)
        {
            var parentDummy = Util.FindChildInHierarchy(PlayerRoot.Instance, "Dummy_weap");
            if (flag && parentDummy.transform.childCount == 0)
            {
                GameObject playerModel = null;
                var weapon = MainSingleton.PlayerData.GetWeaponDataForType(WeaponType.MACHINE_GUN);
                if (weapon != null && !string.IsNullOrEmpty(weapon.WeaponModelPath) && weapon.ArePacksReady())
                {
                    playerModel = ResourcesManager.LoadAndInstantiateAsset<GameObject>(weapon.WeaponModelPath);
                }
                else
                {
                    playerModel = ResourcesManager.LoadAndInstantiateAsset<GameObject>("Austen/3D/Model/Austen");
                }
                GameObject childDummy = Util.FindChildInHierarchy(playerModel, "Dummy_weap_free");
                childDummy.transform.parent = parentDummy.transform;
                Util.Reset(childDummy.transform);
                Destroy(playerModel);
            }
            else if (!flag)
            {
                while (parentDummy.transform.childCount > 0)
                {
                    // Each child is detached before Destroy because Destroy only takes effect
                    // after the frame; detaching lowers childCount at once, so the loop ends.
                    Transform child = parentDummy.transform.GetChild(0);
                    if (child)
                    {
                        child.parent = null;
                        Destroy(child.gameObject);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the transition from the previous focus to the new one once, at 0.75 speed, and queues
    /// the new focus's idle loop after it. For example, OUTFIT to CHEST plays
    /// "shop_posEntire_to_posBody" and then "shop_posBody_idle". Pairs with no transition, such as
    /// HEAD to CHEST, switch straight to the loop.
    /// </summary>
    private void AnimateChangeFocus(SuitPieceType focusType)
    {
        GameObject playerModelInstance = PlayerRoot.Instance.animatedModelInstance;
        _changeFocusDesc = new ChangeFocusDesc(_changeFocusDesc.currFocusType, focusType);
        if (!string.IsNullOrEmpty(_changeFocusDesc.transitionAnimName))
        {
            playerModelInstance.animation[_changeFocusDesc.transitionAnimName].wrapMode = WrapMode.Once;
            playerModelInstance.animation[_changeFocusDesc.transitionAnimName].speed = 0.75f;
            playerModelInstance.animation.Play(_changeFocusDesc.transitionAnimName);
            playerModelInstance.animation[_changeFocusDesc.loopAnimName].wrapMode = WrapMode.Loop;
            playerModelInstance.animation[_changeFocusDesc.loopAnimName].speed = 0.75f;
            playerModelInstance.animation.PlayQueued(_changeFocusDesc.loopAnimName, QueueMode.CompleteOthers);
        }
        else if (!string.IsNullOrEmpty(_changeFocusDesc.loopAnimName))
        {
            playerModelInstance.animation[_changeFocusDesc.loopAnimName].wrapMode = WrapMode.Loop;
            playerModelInstance.animation[_changeFocusDesc.loopAnimName].speed = 0.75f;
            playerModelInstance.animation.Play(_changeFocusDesc.loopAnimName);
        }
    }

    /// <summary>
    /// Dresses the player root, shows it with its weapon and makes sure a character stand exists.
    /// It then swaps player-shader materials for shop materials and places the focus target for the
    /// camera, which it parents to the animated model.
    /// </summary>
    private void OrganizeAndShowPlayerRoot(SuitPieceType focusType, GameObject helmet, GameObject head, GameObject chest, GameObject legs)
    {
        // OrganizeArmorEx takes the pieces in the order helmet, legs, chest, head, which differs
        // from this method's parameter order.
        PlayerRoot.Instance.OrganizeArmorEx(helmet, legs, chest, head, null);

        Util.Reset(PlayerRoot.Instance.transform);
        PlayerRoot.ShowModel();
        ShowPlayerWeapon(true);

        GameObject character_pod = null;
        foreach (var groundGO in GameObject.FindGameObjectsWithTag("Ground"))
        {
            if (groundGO.name == "Character_Pod")
            {
                character_pod = groundGO;
                break;
            }
        }
        if (!character_pod && PlayerRoot.Instance.ShopStandGameObject)
        {
            // No stand tagged Ground and named "Character_Pod" exists, so one is instantiated from
            // the player root's stand prefab. The clone is named after the prefab, dropping the
            // "(Clone)" suffix Instantiate adds.
            character_pod = Instantiate(PlayerRoot.Instance.ShopStandGameObject) as GameObject;
            character_pod.name = PlayerRoot.Instance.ShopStandGameObject.name;
        }

        GameObject currentSuitInstance = PlayerRoot.Instance.animatedModelInstance;
        // Only renderers on the player shader are swapped, and each original material is kept so
        // Cleanup can restore it.
        _cachedPlayerMaterials = new Dictionary<Renderer, Material>();
        foreach (var skinnedMeshRenderer in PlayerRoot.Instance.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (skinnedMeshRenderer.material.shader.name == "DD2/Characters/Player")
            {
                _cachedPlayerMaterials.Add(skinnedMeshRenderer, skinnedMeshRenderer.material);
                skinnedMeshRenderer.material = CreatePlayerShopMaterial(skinnedMeshRenderer.material);
            }
        }
        foreach (var meshRenderer in PlayerRoot.Instance.GetComponentsInChildren<MeshRenderer>())
        {
            if (meshRenderer.material.shader.name == "DD2/Characters/Player")
            {
                _cachedPlayerMaterials.Add(meshRenderer, meshRenderer.material);
                meshRenderer.material = CreatePlayerShopMaterial(meshRenderer.material);
            }
        }
        _shopModelCamera.model = currentSuitInstance;

        // picking camera forward direction
        Vector3 cameraLookDir = currentSuitInstance.transform.forward;
        // When a current camera position exists, the new focus keeps the camera's horizontal
        // bearing instead of jumping back to face the model's front.
        if (_currentCameraPos != null)
        {
            cameraLookDir = Util.ZeroY(_currentCameraPos.Value - currentSuitInstance.transform.position).normalized;
        }
        float scaleMod = 1.05f;

        // Offsets are distance out along the look direction times 1.05, plus height. HEAD and
        // HELMET: about 1.34 out, 1.65 up. CHEST: about 1.56 out, 1.2 up. LEGS: about 2.02 out,
        // 0.45 up. OUTFIT: about 3.81 out, 0.887 up.
        switch (focusType)
        {
            case SuitPieceType.HELMET:
            case SuitPieceType.HEAD:
                _targetCameraPos = currentSuitInstance.transform.position + cameraLookDir * 1.275f * scaleMod;
                _targetCameraPos = _targetCameraPos.Value + Vector3.up * 1.65f;
                break;
            case SuitPieceType.CHEST:
                _targetCameraPos = currentSuitInstance.transform.position + cameraLookDir * 1.49f * scaleMod;
                _targetCameraPos = _targetCameraPos.Value + Vector3.up * 1.2f;
                break;
            case SuitPieceType.LEGS:
                _targetCameraPos = currentSuitInstance.transform.position + cameraLookDir * 1.92f * scaleMod;
                _targetCameraPos = _targetCameraPos.Value + Vector3.up * 0.45f;
                break;
            case SuitPieceType.OUTFIT:
                _targetCameraPos = currentSuitInstance.transform.position + cameraLookDir * 3.63f * scaleMod;
                _targetCameraPos = _targetCameraPos.Value + Vector3.up * 0.887f;
                break;
        }

        _shopModelCamera.transform.parent = currentSuitInstance.transform;
        AnimateChangeFocus(focusType);
        // With no current position yet, this call snaps the camera to the target; later focus
        // changes ease toward it from Update.
        AnimateShopModelCameraFocus();
        
        // The camera draws the player, default and ground layers over a 0.1 to 10 clip range with
        // a transparent clear color.
        _shopModelCamera.camera.cullingMask = (1 << Const.PlayerLayer) | (1 << Const.DefaultLayer) | (1 << Const.GroundLayer);
        _shopModelCamera.camera.nearClipPlane = 0.1f;
        _shopModelCamera.camera.farClipPlane = 10f;
        _shopModelCamera.camera.backgroundColor = Util.ColorFromBytes(0, 0, 0, 0);
        // Runs LateUpdate on the camera object's components now, instead of waiting for the
        // frame's own LateUpdate.
        _shopModelCamera.SendMessage("LateUpdate");
    }

    /// <summary>
    /// Each frame it moves the current position 2 × deltaTime of the remaining distance toward the
    /// target, never past it. At 60 fps that is about 3.3% per frame, an exponential approach. The
    /// target is cleared once a step is at most epsilon. The camera is then placed there, detached
    /// from its parent while its world position is set, and turned to look horizontally at the
    /// model.
    /// </summary>
    private void AnimateShopModelCameraFocus()
    {
        if (_targetCameraPos != null)
        {
            if (_currentCameraPos != null)
            {
                Vector3 delta = _targetCameraPos.Value - _currentCameraPos.Value;
                Vector3 deltaStep = delta * 2 * Time.deltaTime;
                if (deltaStep.magnitude > delta.magnitude)
                {
                    deltaStep = delta;
                }
                _currentCameraPos += deltaStep;
                if (deltaStep.magnitude <= float.Epsilon)
                {
                    _targetCameraPos = null;
                }
            }
            else
            {
                _currentCameraPos = _targetCameraPos.Value;
                _targetCameraPos = null;
            }
            if (_shopModelCamera && _shopModelCamera.model && PlayerRoot.Exists && _currentCameraPos != null)
            {
                var cameraParent = _shopModelCamera.transform.parent;
                _shopModelCamera.transform.parent = null;
                _shopModelCamera.transform.position = _currentCameraPos.Value;
                _shopModelCamera.transform.forward = Util.ZeroY(_shopModelCamera.model.transform.position - _shopModelCamera.transform.position).normalized;

                _shopModelCamera.transform.parent = cameraParent;
            }
        }
    }

    /// <summary>
    /// Holds a previous and a current focus, and looks up animation names for them in two lazily
    /// built static tables.
    /// </summary>
    private class ChangeFocusDesc
    {
        private static Dictionary<SuitPieceType, Dictionary<SuitPieceType, string>> _transitionAnimTable = null;
        private static Dictionary<SuitPieceType, string> _loopAnimTable;

        public ChangeFocusDesc(SuitPieceType prev, SuitPieceType curr)
        {
            prevFocusType = prev;
            currFocusType = curr;
        }

        public SuitPieceType prevFocusType { get; private set; }

        public SuitPieceType currFocusType { get; private set; }

        /// <summary>
        /// Only moves to or from OUTFIT have transition clips. Moves among HEAD, HELMET, CHEST and
        /// LEGS, and same-to-same moves, map to empty strings, which AnimateChangeFocus treats as
        /// no transition.
        /// </summary>
        private static void CreateTransitionAnimTable()
        {
            if (_transitionAnimTable == null)
            {
                _transitionAnimTable = new Dictionary<SuitPieceType, Dictionary<SuitPieceType, string>>();
                _transitionAnimTable.Add(SuitPieceType.OUTFIT, new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, string.Empty }, 
                    { SuitPieceType.HEAD, "shop_posEntire_to_posHead" }, 
                    { SuitPieceType.HELMET, "shop_posEntire_to_posHead" }, 
                    { SuitPieceType.CHEST, "shop_posEntire_to_posBody" }, 
                    { SuitPieceType.LEGS, "shop_posEntire_to_posLegs" } });
                _transitionAnimTable.Add(SuitPieceType.HEAD, new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, "shop_posHead_to_posEntire" }, 
                    { SuitPieceType.HEAD, string.Empty }, 
                    { SuitPieceType.HELMET, string.Empty }, 
                    { SuitPieceType.CHEST, string.Empty }, 
                    { SuitPieceType.LEGS, string.Empty } });
                _transitionAnimTable.Add(SuitPieceType.HELMET, new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, "shop_posHead_to_posEntire" }, 
                    { SuitPieceType.HEAD, string.Empty }, 
                    { SuitPieceType.HELMET, string.Empty }, 
                    { SuitPieceType.CHEST, string.Empty }, 
                    { SuitPieceType.LEGS, string.Empty } });
                _transitionAnimTable.Add(SuitPieceType.CHEST, new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, "shop_posBody_to_posEntire" }, 
                    { SuitPieceType.HEAD, string.Empty }, 
                    { SuitPieceType.HELMET, string.Empty }, 
                    { SuitPieceType.CHEST, string.Empty }, 
                    { SuitPieceType.LEGS, string.Empty } });
                _transitionAnimTable.Add(SuitPieceType.LEGS, new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, "shop_posLegs_to_posEntire" }, 
                    { SuitPieceType.HEAD, string.Empty }, 
                    { SuitPieceType.HELMET, string.Empty }, 
                    { SuitPieceType.CHEST, string.Empty }, 
                    { SuitPieceType.LEGS, string.Empty } });
            }
        }

        /// <summary>
        /// Idle loop for each focus; HEAD and HELMET share the head idle clip.
        /// </summary>
        private static void CreateLoopAnimTable()
        {
            if (_loopAnimTable == null)
            {
                _loopAnimTable = new Dictionary<SuitPieceType, string> { 
                    { SuitPieceType.OUTFIT, "shop_posEntire_idle" }, 
                    { SuitPieceType.HEAD, "shop_posHead_idle" }, 
                    { SuitPieceType.HELMET, "shop_posHead_idle" }, 
                    { SuitPieceType.CHEST, "shop_posBody_idle" }, 
                    { SuitPieceType.LEGS, "shop_posLegs_idle" } };
            }
        }

        public string transitionAnimName
        {
            get
            {
                CreateTransitionAnimTable();
                // Indexed first by the previous focus, then by the current one.
                return _transitionAnimTable[prevFocusType][currFocusType];
            }
        }

        public string loopAnimName
        {
            get
            {
                CreateLoopAnimTable();
                return _loopAnimTable[currFocusType];
            }
        }
    }
}
