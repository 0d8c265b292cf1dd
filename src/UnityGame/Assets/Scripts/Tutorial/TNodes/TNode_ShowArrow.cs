/*
 * Tutorial step that points at a HUD or NUI element, or at a named scene object, using arrows, a
 * fade, a sprite and a hint message. It then reports analytics steps based on what was targeted.
 * The nuiTarget and target checks are separate chains, so one activation can report one step from
 * each. Every report needs the last recorded step to be the named step's immediate predecessor.
 */
using Zenmetor.Localization;
using UnityEngine;

public class TNode_ShowArrow : TNode_Base
{
	public int idx;

	public LocalizedString messageId;

	public LocalizedString messageTitleId;

	public EHUDElementType target;

	public ENUIElementType nuiTarget;

	public string targetName;

	public float angle;

	public float offset;

	public ETutorialSprites sprite;

	public EArrowsCount arrowsCount;

	public bool offscreen;

	public bool blink;

	public EFadeType fadeType;

	public Vector3 fadeOffset;

	public Vector3 fadeScale = Vector3.one;

	public new static string GetName()
	{
		return "Tutorial Show Arrow";
	}

	public override void Activate()
	{
		base.Activate();
		// Arrows need a HUD or NUI target. MULTY places an arrow on each matching element; SINGLE
		// places one on the element returned by GetHUDElement.
		if (this.target != EHUDElementType.NONE || this.nuiTarget != ENUIElementType.NONE)
		{
			if (this.arrowsCount == EArrowsCount.MULTY)
			{
				// Every arrow and message placement adds 180 to angle, so an angle of 0 is passed
				// on as 180.
				this._hud.ShowMultiPlacedArrow(this.idx, this._hud.GetHUDElements(this.target, this.nuiTarget), this.angle + 180f, this.offset, this.offscreen);
			}
			if (this.arrowsCount == EArrowsCount.SINGLE)
			{
				this._hud.ShowArrow(this.idx, this._hud.GetHUDElement(this.target, this.nuiTarget), this.angle + 180f, this.offset, this.offscreen);
			}
		}
		if (this.fadeType != EFadeType.NONE)
		{
			this._hud.ShowFade(this._hud.GetHUDElement(this.target, this.nuiTarget), this.fadeType, this.fadeScale, this.fadeOffset);
		}
		// A named scene object gets an arrow with the same idx, angle and offset as a HUD target
		// would.
		if (!string.IsNullOrEmpty(this.targetName))
		{
			this._hud.ShowArrow(this.idx, GameObject.Find(this.targetName).transform, this.angle + 180f, this.offset, this.offscreen);
		}
		// The message is shown when either the text id or the title id is set. It is anchored to
		// the element only for a single-arrow target; otherwise it goes to the unanchored overload
		// with offset as its last argument.
		if (!string.IsNullOrEmpty(this.messageId.Id) || !string.IsNullOrEmpty(this.messageTitleId.Id))
		{
			if ((this.target != EHUDElementType.NONE || this.nuiTarget != ENUIElementType.NONE) && this.arrowsCount == EArrowsCount.SINGLE)
			{
				this._hud.ShowMessage(this._hud.GetHUDElement(this.target, this.nuiTarget), (string)this.messageId, (string)this.messageTitleId, this.angle + 180f, this.offset, this.blink);
			}
			else
			{
				this._hud.ShowMessage((string)this.messageId, (string)this.messageTitleId, this.blink, this.offset);
			}
		}
		if (this.sprite != ETutorialSprites.NONE)
		{
			// The sprite is placed with fadeOffset, the same offset the fade uses.
			MainSingleton.TutorialRoot.HUD.ShowSprite(this.sprite, this._hud.GetHUDElement(this.target, this.nuiTarget), this.fadeOffset);
		}
		if (this.nuiTarget == ENUIElementType.BACK_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ARROW_TO_BACK"))
			{
				GameAnalytics.TutorialStepCompleted("ARROW_TO_BACK");
			}
		}
		else if (this.nuiTarget == ENUIElementType.SHOP_ITEM)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("PURCHASE_MESSAGE"))
			{
				GameAnalytics.TutorialStepCompleted("PURCHASE_MESSAGE");
			}
		}
		else if (this.nuiTarget == ENUIElementType.START_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ARROW_TO_BATTLE"))
			{
				GameAnalytics.TutorialStepCompleted("ARROW_TO_BATTLE");
			}
		}
		else if (this.nuiTarget == ENUIElementType.MISSIONS_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ARROW_TO_MAP"))
			{
				GameAnalytics.TutorialStepCompleted("ARROW_TO_MAP");
			}
		}
		else if (this.nuiTarget == ENUIElementType.MAIN_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("PICK_A_PACK_MESSAGE"))
			{
				GameAnalytics.TutorialStepCompleted("PICK_A_PACK_MESSAGE");
			}
		}
		else if (this.nuiTarget == ENUIElementType.NONE && !string.IsNullOrEmpty((string)this.messageId) && GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("SELECT_LADDER_MESSAGE"))
		{
			GameAnalytics.TutorialStepCompleted("SELECT_LADDER_MESSAGE");
		}
		if (this.target == EHUDElementType.COVER_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ARROW_TO_STAND_UP"))
			{
				GameAnalytics.TutorialStepCompleted("ARROW_TO_STAND_UP");
			}
		}
		else if (this.target == EHUDElementType.FIRE_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ARROW_TO_FIRE"))
			{
				GameAnalytics.TutorialStepCompleted("ARROW_TO_FIRE");
			}
		}
		else if (this.target == EHUDElementType.SCOPE_BUTTON)
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_FOUND"))
			{
				GameAnalytics.TutorialStepCompleted("ENEMY_FOUND");
			}
		}
		else if (this.target == EHUDElementType.NONE && !string.IsNullOrEmpty((string)this.messageId))
		{
			if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("LOCATE_MESSAGE"))
			{
				GameAnalytics.TutorialStepCompleted("LOCATE_MESSAGE");
			}
			else if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("KILL_ALL_MESSAGE"))
			{
				GameAnalytics.TutorialStepCompleted("KILL_ALL_MESSAGE");
			}
			else if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("DESTROY_TANK_MESSAGE"))
			{
				GameAnalytics.TutorialStepCompleted("DESTROY_TANK_MESSAGE");
			}
		}
	}
}
