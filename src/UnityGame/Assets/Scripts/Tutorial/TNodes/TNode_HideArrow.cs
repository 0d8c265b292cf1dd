/*
 * Tutorial step that hides the message, arrow idx and sprite as flagged; the warning and the fade
 * are hidden whatever the flags say.
 */
using UnityEngine;

public class TNode_HideArrow : TNode_Base
{
	public int idx;

	public bool hideArrow = true;

	public bool hideMessage = true;

	public bool hideSprite = true;

	public new static string GetName()
	{
		return "Tutorial Hide Arrow";
	}

	public override void Activate()
	{
		base.Activate();
		if (this.hideMessage)
		{
			this._hud.HideMessage();
		}
		if (this.hideArrow)
		{
			this._hud.HideArrow(this.idx);
		}
		if (this.hideSprite)
		{
			this._hud.HideSprite();
		}
		this._hud.HideWarning();
		this._hud.HideFade();
	}
}
