/*
 * Draws and animates an ordinary upgrade-tree node, one that never counts as a breakthrough node.
 * Init decides whether the icon is shown. UpdateVisual redraws the back, outline, progress fill
 * and state badge from the current state. While an upgrade runs, Update redraws every frame so the
 * fill keeps moving, then asks the base class to re-read the state once the upgrade is no longer
 * running. The base class calls OnStateChanged on each state change and on init. That method picks
 * the become-available animation, the completion animation or a plain redraw, and sets the shared
 * stateChanged and justCompleted flags.
 */
using UnityEngine;

public class UpgradeTreeNodePlateCommon : UpgradeTreeNodePlate
{


    private UILabel                     _label;
    private UISprite                    _backFill;
    private UISprite                    _icon;
    private UITexture                   _iconSuit;
    private UISprite                    _blob;
    private UISprite                    _iconState;

	public UpgradeTreeNodePlateCommon()
	{
	}

    public static UpgradeTreeNodePlateCommon Create()
    {
        return Create<UpgradeTreeNodePlateCommon>();
    }

    protected override void Awake()
    {
        base.Awake();
        GetComponent(ref _label,        "Label");
        GetComponent(ref _backFill,     "BackFill");
        GetComponent(ref _icon,         "Icon");
        GetComponent(ref _iconSuit,     "IconSuit");
        GetComponent(ref _blob,         "Blob");
        GetComponent(ref _iconState,    "IconState");
    }

    public override void Init(UpgradeTreeData.NodeData node_, string weapon, UpgradeNodesSettings settings)
    {
        base.Init(node_, weapon, settings);

        // The suit texture is hidden on this plate. The icon is shown only when the setting names
        // a sprite, and only then is it resized by the setting's iconScale.
        _iconSuit.gameObject.SetActive(false);
        bool hasName = !string.IsNullOrEmpty(_setting.iconName);
        _icon.gameObject.SetActive(hasName);

        if (hasName)
        {
            UIUtil.ResizeToSpriteSize(_icon, _setting.iconScale);
        }

    }

    public override bool CanBeSelected()
    {
        return base.CanBeSelected();
    }

    protected override void UpdateVisual()
    {
        base.UpdateVisual();

        // The real icon appears only once Upgraded; every other state shows the lock sprite. The
        // back uses its lock sprite only in Locked. The outline is fully visible only in
        // Available.
        _icon.spriteName = state == State.Upgraded ? _setting.iconName : _setting.iconLockName;
        _back.color      = _setting.backColor;
        _back.spriteName = state != State.Locked ? _setting.iconBackName : _setting.iconBackLockName;
        UIUtil.ResizeToSpriteSize(_back, 1f);

        _blob.enabled   = false;
        _outline.color      = _setting.backColor;
        _outline.alpha   = (state == State.Available) ? 1 : 0;

        UIUtil.ResizeToSpriteSize(_backFill, 1f);
        _backFill.color  = _setting.backColor;
        _backFill.gameObject.SetActive(state == State.Upgrading);

        if (state == State.Upgrading && _upgrade != null)
        {
            // The fill tracks the time left as a fraction of the total. For example, with
            // upgradeTime 100 and 25 seconds left, progress is 0.25 and fillAmount becomes 0.75.
            // An upgradeTime of 0 gives progress 0 and a full bar, and Clamp01 keeps the fill
            // within 0..1.
            float progress = node.upgradeTime > 0
                ? (float)_upgrade.GetUpgradeTimeLeft().TotalSeconds / node.upgradeTime
                : 0f;
            _backFill.fillAmount = 1f - Mathf.Clamp01(progress);
        }
        else if (state == State.Upgraded)
        {
            _backFill.fillAmount = 1f;
        }

        // The badge sprite depends on the state: lock, accept mark or timer. Available is the only
        // state that hides the badge.
        switch (state)
        {
            case State.Locked:
                SetAtlas(_iconState, "UIAtlasHome");
                _iconState.spriteName = "icon_lock_upgrade";
                _iconState.MakePixelPerfect();
                _iconState.enabled = true;
                _iconState.alpha = 1f;
                break;
            case State.Upgraded:
                SetAtlas(_iconState, "UIAtlasCommon");
                _iconState.spriteName = "Accept";
                _iconState.MakePixelPerfect();
                _iconState.enabled = true;
                _iconState.alpha = 1f;
                break;
            case State.Upgrading:
                SetAtlas(_iconState, "UIAtlasHome");
                _iconState.spriteName = "Timer";
                _iconState.MakePixelPerfect();
                _iconState.enabled = true;
                _iconState.alpha = 1f;
                break;
            default:
                _iconState.enabled = false;
                break;
        }
    }

    /// <summary>
    /// The atlas is reloaded from Resources only when its name differs. UpdateVisual runs every
    /// frame while upgrading, so this check stops a load on every redraw.
    /// </summary>
    public static void SetAtlas(UISprite sprite, string atlasName)
    {
        if (sprite.atlas.name != atlasName)
        {
            sprite.atlas = Resources.Load("UI/Atlases/" + atlasName, typeof(UIAtlas)) as UIAtlas;
        }
    }

    public override bool IsBreakthroughNode()
    {
        return false;
    }

    protected override void Update()
    {
        base.Update();

        // Redraws every frame while the upgrade manager still reports the upgrade running. Once it
        // stops, UpdateState re-reads the state, which in turn triggers OnStateChanged.
        if (state == State.Upgrading)
        {
            if (_upgrade.IsUpgrading())
            {
                UpdateVisual();
            }
            else
            {
                UpdateState();
            }
        }
    }

    /// <summary>
    /// Available animates only on a real change, not on init. Upgraded plays the completion
    /// animation after a real change, or on init if the upgrade's completion was never shown; on
    /// init it waits 1 second. Every other case just redraws.
    /// </summary>
    protected override void OnStateChanged(bool fromInit)
    {
        if (state == State.Available)
        {
            if (!fromInit)
            {
                stateChanged = true;
                PlayBecomeAvailable();
            }
        }
        else if (state == State.Upgraded && (!fromInit || ShouldPlayComplete()))
        {
            Invoke("PlayCompleteAnimation", (fromInit ? 1f : 0f));
        }
        else
        {
            if (!fromInit)
            {
                stateChanged = true;
            }
            UpdateVisual();
        }
    }

    public override string GetDescription()
    {
        return node.GetDescription();
    }


    /// <summary>
    /// The icon switches to its real sprite and gets a scale animation and two alpha animations.
    /// The second alpha animation starts after a 0.2s delay, and its finish redraws the plate and
    /// raises the stateChanged and justCompleted flags. Marking completePlayed makes
    /// ShouldPlayComplete false, so a later init does not replay this animation.
    /// </summary>
    public override void PlayCompleteAnimation()
    {
        UIAnimationUtil.StopAllUIAnimations(_iconState);

        _icon.spriteName = _setting.iconName;

        UIAnimationScaleRelative            iconScale           = _icon.gameObject.AddComponent<UIAnimationScaleRelative>();
        UIAnimationAlphaPanel               iconAlpha0          = _icon.gameObject.AddComponent<UIAnimationAlphaPanel>();
        UIAnimationAlphaPanel               iconAlpha1          = _icon.gameObject.AddComponent<UIAnimationAlphaPanel>();
        UIAnimationColor                    bgLerp              = _back.gameObject.AddComponent<UIAnimationColor>();
        
        iconScale.Setup(5f, 1f, 0f, 0.5f, Interpolators.EasingType.ExponentialOut).Play();
        iconAlpha0.Setup(0f, 1f, 0f, 0.15f, Interpolators.EasingType.Linear).Play();
        iconAlpha1.Setup(1f, 0f, 0f, 0.35f, Interpolators.EasingType.Linear);
        iconAlpha1.delayBeforeStart = 0.2f;
        iconAlpha1.onFinish += delegate()
        {
            UpdateVisual();
            stateChanged = true;
            justCompleted = true;
        };
        iconAlpha1.Play();

        bgLerp.Setup(_back.color, _setting.backColor, 0.2f, 0.2f, Interpolators.EasingType.Linear).Play();


        if (_upgrade != null)
        {
            _upgrade.completePlayed = true;
        }
    }

    /// <summary>
    /// The blob shows the back sprite while its "available" animation plays. Its finish calls
    /// UpdateVisual, which disables the blob again. Each animation is played only if the widget has
    /// one with that id.
    /// </summary>
    public void PlayBecomeAvailable()
    {
        _blob.enabled = true;
        _blob.spriteName = _setting.iconBackName;

        UIAnimation blobAnim  = UIAnimationUtil.GetUIAnimationsById(_blob, "available");
        
        if (blobAnim != null)
        {
            blobAnim.onFinish = delegate()
            {
                UpdateVisual();
            };

            blobAnim.Play();
        }

        UIAnimation iconAnim = UIAnimationUtil.GetUIAnimationsById(_iconState, "available");

        if (iconAnim != null)
        {
            iconAnim.Play();
        }

    }
}
