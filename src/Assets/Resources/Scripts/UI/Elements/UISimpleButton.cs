/*
 * A button that drives one or more background sprites and an optional label. Awake fills in
 * references left empty in the inspector by searching the hierarchy, SetSize keeps the sprites,
 * collider and label wrap width in step with the stored width and height, and OnDisabled dims the
 * sprites and label by scaling remembered alphas. OnPress adds visual feedback that depends on the
 * button's type or name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UISimpleButton : UIBaseButton {
	public UILabel textLabel;
	
	/// <summary>
	/// For backgrounds with more than ONE sprite, use this.
	/// Don't forget to set it up in the inspector!
	/// </summary>
	public List<UISprite> backgrounds;
	
	private float _textAlpha;
	private float _backgroundAlpha;
	
	private float _width;
	
	private float _height;
	
	public void SetColor(Color color) {
		if(null == backgrounds) { return; }
		
		foreach(UISprite current in backgrounds.ToArray()) {
			current.color       = color;
		}
	}
	
	public void SetText(string text) {
		if(textLabel != null) { textLabel.text = text; }
	}
	
	public float width {
		get { return _width; }
		set { _width = value; }
	}
	
	public float height {
		get { return _height; }
		set { _height = value; }
	}

	/// <summary>
	/// Goes through SetSize with the stored height so sprites, collider and label all update;
	/// assigning the width property alone only stores the value.
	/// </summary>
	public void SetWidth(float w) {
		SetSize(w, height);
	}
	
	public void SetHeight(float h) {
		SetSize(width, h);
	}
	
	private string _buttonNamePressed                       = "Btn_back_push";
	private string _buttonNameUnpressed                     = "Btn_back_Idle";
	
	/// <summary>
	/// The collider gets zero depth, and the label wrap width is rounded, so a width of 120.6 gives
	/// a lineWidth of 121.
	/// </summary>
	public virtual void SetSize(float width, float height) {
		_width                                                  = width;
		_height                                                 = height;
		if(null != backgrounds) {
			foreach(UISprite current in backgrounds.ToArray()) {
				UIUtil.SetSize(current, width, height);
			}
		}
		
		if(boxCollider != null) {
			boxCollider.size                                    = new Vector3(width, height, 0);
		}
		if(textLabel != null) {
			textLabel.lineWidth                         = Mathf.RoundToInt(width);
		}
	}
	
	/// <summary>
	/// A null backgrounds list becomes a list holding the "Background" child if one is found, or an
	/// empty list otherwise; a missing label is looked up as "Label", then "LabelScaler/Label".
	/// </summary>
	protected override void Awake() {
		base.Awake();
		if(null == backgrounds) {
			//If user hasn't specified backgrounds, try to find one called "Background" in the heirarchy.		
			backgrounds                                         = new List<UISprite>();
			UISprite found                                      = Util.FindComponent<UISprite>(cachedTransform, "Background", true);
			if(found != null) { backgrounds.Add(found); }
		}
		
		if(textLabel == null) {
			textLabel                                           = Util.FindComponent<UILabel>(cachedTransform, "Label", true); 
			if(null == textLabel) {
				this.TryGetComponent<UILabel>(ref textLabel, "LabelScaler/Label");
			}
		}
	}
	
    protected override void OnDisabled(bool disabled) {
        if(disabled) {
			if(null != backgrounds) {
				foreach(UISprite current in backgrounds.ToArray()) {
					// Each sprite overwrites the same field, so with several backgrounds the last
					// non-null sprite's alpha is the one applied to all of them below.
					if(current) { _backgroundAlpha = current.alpha; }
				}
			}
			
			if(textLabel != null) {
				_textAlpha                        = textLabel.alpha;
			}
		}
		
		if(null != backgrounds) {
			foreach(UISprite current in backgrounds.ToArray()) {
				if(current) {
					// The 0.33 factor means a captured alpha of 0.9 shows as about 0.3 while
					// disabled and 0.9 again when enabled.
					current.alpha                   = _backgroundAlpha * (disabled ? 0.33f : 1);
				}
			}
		}
			
		if(textLabel != null) {
			textLabel.alpha                     = _textAlpha * (disabled ? 0.33f : 1);
		}

		base.OnDisabled(disabled);
	}

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);

        // Back buttons swap between the pushed and idle sprite names on the "Background" child.
        if (Type == ENUIElementType.BACK_BUTTON) { 
            UISprite background = null;
			this.GetComponent<UISprite>(ref background, "Background");
			if( background ){
				background.spriteName = isPressed ? _buttonNamePressed : _buttonNameUnpressed;
			}
		}
		
		if (Type == ENUIElementType.PLUS_BUTTON)
		{
			UISpriteCustom plusButton = transform.GetComponentInChildren<UISpriteCustom>();
			
			if (plusButton != null)
			{
				// Only a child sprite named "ButtonPlus" is faded, to half alpha while held.
				if (plusButton.GetAtlasSprite().name == "ButtonPlus")
				{
					if (isPressed) {plusButton.alpha = .5f;}
					else{plusButton.alpha = 1f;}
				}
			}
		}
		
		if(gameObject.name.StartsWith("CloseButton"))
		{
			UISpriteCustom[] sprites;
			sprites = transform.GetComponentsInChildren<UISpriteCustom>();
			foreach (UISpriteCustom sprite in sprites)
			{
				if (sprite.GetAtlasSprite().name == "Cross_Background")
				{
					// The color is doubled on press and halved on release, so a matched press and
					// release returns the original tint.
					if (isPressed) {sprite.color *= 2f;}
					else{sprite.color *= .5f;}
				}
			}
		}
	}
}
