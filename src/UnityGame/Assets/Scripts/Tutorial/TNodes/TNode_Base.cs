/*
 * Caches the tutorial HUD in _hud before the inherited activation runs, for subclasses to use.
 */
using UnityEngine;

public class TNode_Base : ANode_Base
{
	protected IVisibleHUDElementTypeManager _hud;

	public new static string GetName()
	{
		return "Tutorial Empty Node";
	}

	public override void Activate()
	{
		if (MainSingleton.TutorialRoot != null)
		{
			this._hud = MainSingleton.TutorialRoot.HUD;
		}
		base.Activate();
	}
}
