/// <summary>
/// Label element. Create caches the UILabel on the same object, and SetText writes only when the
/// text differs and does nothing without a label. Visibility enables the element for Active or
/// Disabled and disables it for Hidden.
/// </summary>
public class HUD_Text : HUD_Element
{
	protected UILabel _text;

	protected override void Create()
	{
		base.Create();
		this._text = base.GetComponent<UILabel>();
	}

	protected override void Init()
	{
		base.Init();
	}

	public void SetText(string text)
	{
		if (!this._text)
		{
			return;
		}
		if (this._text.text == text)
		{
			return;
		}
		this._text.text = text;
	}

	public override EHUDElementState Visibility
	{
		set
		{
			if (!base.CheckNewVisibleState(value))
			{
				return;
			}
			switch (value)
			{
			case EHUDElementState.Disabled:
				base.SetEnable(true);
				break;
			case EHUDElementState.Active:
				base.SetEnable(true);
				break;
			case EHUDElementState.Hidden:
				base.SetEnable(false);
				break;
			}
		}
	}
}
