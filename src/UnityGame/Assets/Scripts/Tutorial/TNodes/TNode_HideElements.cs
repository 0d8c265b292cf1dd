/*
 * Tutorial step that adds HUD element types to the tutorial HUD's hidden, disabled and visible
 * lists, optionally clearing all lists first. It then marks the HUD controller dirty so the
 * changes are picked up.
 */
using System.Collections.Generic;
using UnityEngine;

public class TNode_HideElements : TNode_Base
{
	public List<EHUDElementType> elementsToHide;

	public List<EHUDElementType> elementsToDisable;

	public List<EHUDElementType> elementsToShow;

	public bool clearAllHUDElementsLists;

	public new static string GetName()
	{
		return "Tutorial Hide Element";
	}

	public override void Activate()
	{
		base.Activate();
		// Clearing first makes this node replace earlier settings rather than add to them.
		if (this.clearAllHUDElementsLists)
		{
			MainSingleton.TutorialRoot.HUD.ClearAllHUDElementsLists();
		}
		foreach (EHUDElementType item in this.elementsToHide)
		{
			MainSingleton.TutorialRoot.HUD.HiddenHUDElements.Add(item);
		}
		foreach (EHUDElementType item2 in this.elementsToDisable)
		{
			MainSingleton.TutorialRoot.HUD.DisabledHUDElements.Add(item2);
		}
		foreach (EHUDElementType item3 in this.elementsToShow)
		{
			MainSingleton.TutorialRoot.HUD.VisibleHUDElements.Add(item3);
		}
		// The dirty mark is skipped when no HUD controller exists.
		if (HUD_Controller.Exists)
		{
			HUD_Controller.Instance.MakeDirty();
		}
	}
}
