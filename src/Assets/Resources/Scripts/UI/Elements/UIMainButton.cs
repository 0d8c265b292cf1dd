using UnityEngine;

// The game's main button (prefab "MainButton"): a pressed and an unpressed background sprite and two labels; its
// style picks the sprites' look and colour.
public class UIMainButton : UIBaseButton
{
	public enum Style
	{
		Normal,
		Positive,
		Negative,
		Disabled,
		Back,
		Proceed,
		Simple,
		IAPShopButton,
		BattlePositive,
		Downloading,
		FreeGold
	}

	public const float defaultWidth = 331;
	public const float defaultHeight = 137;

	public Style defaultStyle = Style.Normal;
	public float width = defaultWidth;
	public float height = defaultHeight;
	public Vector2 additionalColliderSize;

	private UISprite _pressed;
	private UISprite _unpressed;
	private UILabel _label1;
	private UILabel _label2;
	private Style _currentStyle = Style.Normal;
	private Style _lastStyle = Style.Normal;
	private UIAnimationList _anims = new UIAnimationList(16);
	private bool _initialized;
	private UIAnimationScaleAbsolute _appear;

	public UILabel label1 { get { Init(); return _label1; } }
	public UILabel label2 { get { Init(); return _label2; } }

	protected override void Awake()
	{
		base.Awake();
		Init();
	}

	private void Init()
	{
		if (_initialized)
			return;
		_initialized = true;
		GetComponent<UISprite>(ref _pressed, "Pressed");
		GetComponent<UISprite>(ref _unpressed, "Unpressed");
		GetComponent<UILabel>(ref _label1, "Label1");
		TryGetComponent<UILabel>(ref _label2, "Label2");
		SetSize(width, height);
		SetStyle(defaultStyle);
		_pressed.gameObject.SetActive(false);
		_unpressed.gameObject.SetActive(true);
	}

	// The component T of the button's child at path.
	public T GetElement<T>(string path) where T : Component
	{
		T c = null;
		return GetComponent<T>(ref c, path);
	}

	public void SetStyle(Style style)
	{
		Init();
		_currentStyle = style;
		_anims.StopAndClear();
		float alpha = style == Style.Disabled ? 0.3f : 1f;
		_label1.alpha = alpha;
		if (_label2 != null)
			_label2.alpha = alpha;
		SetSpriteAndColor(_unpressed, style, false);
		SetSpriteAndColor(_pressed, style, true);
	}

	public Style GetCurrentStyle()
	{
		return _currentStyle;
	}

	// Tints both backgrounds.
	public void SetColor(Color color)
	{
		Init();
		_unpressed.color = color;
		_pressed.color = color;
	}

	// The sprite and colour of a background of the style, pressed or not.
	public static void SetSpriteAndColor(UISprite sprite, Style style, bool pressed)
	{
		if (sprite == null)
			return;
		sprite.spriteName = GetSpriteName(style, pressed);
		sprite.color = GetColor(style);
	}

	static string GetSpriteName(Style style, bool pressed)
	{
		string state = pressed ? "push" : "idle";
		switch (style)
		{
			case Style.Back: return "btn_back_" + state;
			case Style.Simple: return "btn_simple_" + state;
			case Style.IAPShopButton: return "btn_iap_" + state;
			case Style.BattlePositive: return "btn_battle_" + state;
			default: return "btn_main_" + state;
		}
	}

	static Color GetColor(Style style)
	{
		UIColors colors = NUIRoot.NUI.colors;
		switch (style)
		{
			case Style.Positive:
			case Style.Proceed:
			case Style.BattlePositive:
			case Style.FreeGold:
				return colors.mainButtonPositive;
			case Style.Negative:
				return colors.mainButtonNegative;
			case Style.Disabled:
			case Style.Downloading:
				return colors.mainButtonDisabled;
			default:
				return colors.mainButtonNormal;
		}
	}

	public void SetWidth(float w)
	{
		SetSize(w, height);
	}

	public void SetHeight(float h)
	{
		SetSize(width, h);
	}

	public virtual void SetSize(float width, float height)
	{
		Init();
		_anims.StopAndClear();
		this.width = width;
		this.height = height;
		_unpressed.SetSize(width, height);
		_pressed.SetSize(width, height);
		if (boxCollider != null)
			boxCollider.size = new Vector3(width + additionalColliderSize.x, height + additionalColliderSize.y, 0f);
	}

	public void SetText(string text)
	{
		SetText(text, null);
	}

	public virtual void SetText(string text1, string text2)
	{
		Init();
		_anims.StopAndClear();
		bool no2 = string.IsNullOrEmpty(text2);
		_label1.text = text1;
		_label1.gameObject.SetActive(true);
		if (_label2 != null)
		{
			_label2.text = text2;
			_label2.gameObject.SetActive(!no2);
		}
		Vector3 p = _label1.cachedTransform.localPosition;
		_label1.cachedTransform.localPosition = new Vector3(p.x, no2 ? 0f : 20f, p.z);
	}

	public void FitSizeToText()
	{
		Init();
		float textWidth = _label1.GetTextSize().x + 100f;
		SetSize(Mathf.Max(textWidth, defaultWidth), defaultHeight);
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		Init();
		bool shown = isPressed && !isDisabled;
		_pressed.gameObject.SetActive(shown);
		_unpressed.gameObject.SetActive(!shown);
	}

	protected override void OnDisabled(bool disabled)
	{
		if (disabled)
			_lastStyle = _currentStyle;
		SetStyle(disabled ? Style.Disabled : _lastStyle);
	}

	public bool IsPlaying()
	{
		return _anims.IsPlaying();
	}

	// Scales the button in from nothing (to its original scale) after delay seconds.
	public void PlayAppearAnimation(float delay)
	{
		if (!gameObject.activeSelf)
			return;
		if (_appear != null)
			Destroy(_appear);
		_appear = gameObject.AddComponent<UIAnimationScaleAbsolute>().Setup(_originalScale * 0.01f, _originalScale, delay, 0.3f, Interpolators.EasingType.BackOut);
		_appear.ForcePlay();
	}
}
