/*
 * Points tutorial arrows at HUD buttons until per-player show counters reach the configured
 * maximum. When a grenade warning is present, UpdateTutorial points the grenade arrow at whichever
 * move button is active, checking left first. Otherwise it points the default arrow at the cover
 * button while the player is out of cover. Arrows are created lazily under the screen-centre
 * transform and registered with HUD_Controller. UpdateTutorial only shows arrows; hiding is left
 * to HideArrow and HideAllArrows.
 */
using System;
using UnityEngine;
using static VantagePoint;

public class HUD_LiteTutorial
{
	private HUD_TutorialArrow _hudArrow;
	private HUD_TutorialArrow _hudArrowGrenade;

	public void UpdateTutorial(WarningMarker[] warningMarkers, HUD_Controller.ECoverState _cover)
	{
		// One counter under the limit is enough to go on; each Show method then checks its own
		// counter.
		bool canShowArrows = SingletonSpawningMonoBehaviour<MainSingleton>.Exists && (MainSingleton.PlayerData.TutorialArrowShowNumber < PlayerHelper.Config.MaxTutorialArrowShowsNumber || MainSingleton.PlayerData.TutorialArrowGrenadeShowNumber < PlayerHelper.Config.MaxTutorialArrowShowsNumber);
		if (canShowArrows)
		{
			bool grenadeIncoming = Array.FindIndex<WarningMarker>(warningMarkers, (WarningMarker w) => w._type == WarningMarkerType.GRENADE) >= 0;
			HUD_Element coverButton = HUD_Controller.Instance.GetHUDElement<HUD_Element>(EHUDElementType.COVER_BUTTON);
			if (this._hudArrow == null)
			{
				// The default arrow is created on the first eligible update even when no grenade
				// is coming. If the prefab is missing the field stays null, and creation is tried
				// again on the next call.
				this._hudArrow = this.CreateArrow(HUD_Controller.Instance.HUDTutorialArrowPrefab);
			}
			if (grenadeIncoming)
			{
				HUD_Element moveLeftButton = HUD_Controller.Instance.GetHUDElement<HUD_Element>(EHUDElementType.MOVE_LEFT_BUTTON);
				HUD_Element moveRightButton = HUD_Controller.Instance.GetHUDElement<HUD_Element>(EHUDElementType.MOVE_RIGHT_BUTTON);
				if (this._hudArrowGrenade == null)
				{
					this._hudArrowGrenade = this.CreateArrow(HUD_Controller.Instance.HUDTutorialArrowGrenadePrefab);
				}
				if (moveLeftButton != null && moveLeftButton.Visibility == EHUDElementState.Active)
				{
					this.ShowGrenadeArrow(this._hudArrowGrenade, moveLeftButton, -90f, 0.3f);
				}
				else if (moveRightButton != null && moveRightButton.Visibility == EHUDElementState.Active)
				{
					this.ShowGrenadeArrow(this._hudArrowGrenade, moveRightButton, 90f, 0.3f);
				}
				else if (coverButton != null && coverButton.Visibility == EHUDElementState.Active && _cover == HUD_Controller.ECoverState.NOT_COVER)
				{
					// With a grenade present but neither move button active, the cover arrow is
					// used instead, under the same out-of-cover condition.
					this.ShowDefaultArrow(this._hudArrow, coverButton, 0f, 0.4f);
				}
			}
			else if (coverButton != null && coverButton.Visibility == EHUDElementState.Active && _cover == HUD_Controller.ECoverState.NOT_COVER)
			{
				this.ShowDefaultArrow(this._hudArrow, coverButton, 0f, 0.4f);
			}
		}
	}

	private void ShowGrenadeArrow(HUD_TutorialArrow arrow, HUD_Element arrowTarget, float angle, float offset)
	{
		if (arrow != null && arrowTarget != null && MainSingleton.PlayerData.TutorialArrowGrenadeShowNumber < PlayerHelper.Config.MaxTutorialArrowShowsNumber)
		{
			// The counter grows only when the arrow appears or switches target, so an arrow that
			// stays on the same button across updates counts once.
			if (arrowTarget.transform != arrow.GetTargetTransform() || !arrow.gameObject.activeSelf)
			{
				MainSingleton.PlayerData.TutorialArrowGrenadeShowNumber++;
			}
			this.ShowArrow(arrow, arrowTarget, angle, offset);
		}
	}

	private void ShowDefaultArrow(HUD_TutorialArrow arrow, HUD_Element arrowTarget, float angle, float offset)
	{
		if (arrow != null && arrowTarget != null && MainSingleton.PlayerData.TutorialArrowShowNumber < PlayerHelper.Config.MaxTutorialArrowShowsNumber)
		{
			if (arrowTarget.transform != arrow.GetTargetTransform() || !arrow.gameObject.activeSelf)
			{
				MainSingleton.PlayerData.TutorialArrowShowNumber++;
			}
			this.ShowArrow(arrow, arrowTarget, angle, offset);
		}
	}

	private void ShowArrow(HUD_TutorialArrow arrow, HUD_Element arrowTarget, float angle, float offset)
	{
		arrow.gameObject.SetActive(true);
		arrow.Visibility = EHUDElementState.Active;
		arrow.SetParams(arrowTarget.transform, angle, offset, false);
	}

	private void HideArrow(HUD_TutorialArrow arrow)
	{
		if (arrow != null && arrow.gameObject.activeSelf)
		{
			arrow.gameObject.SetActive(false);
			arrow.Visibility = EHUDElementState.Hidden;
			// Clearing the target makes the next show count as a new appearance.
			arrow.SetParams(null, 0f, 0f, false);
		}
	}

	public void HideArrow()
	{
		this.HideArrow(this._hudArrow);
	}

	public void HideAllArrows()
	{
		this.HideArrow(this._hudArrow);
		this.HideArrow(this._hudArrowGrenade);
	}

	private HUD_TutorialArrow CreateArrow(HUD_TutorialArrow arrowPrefab)
	{
		HUD_TutorialArrow hud_TutorialArrow = null;
		if (arrowPrefab != null)
		{
			hud_TutorialArrow = (UnityEngine.Object.Instantiate(arrowPrefab) as HUD_TutorialArrow);
			hud_TutorialArrow.transform.parent = HUD_Controller.Instance.ScreenCenterTransform;
			// The prefab's local transform is copied after reparenting, so the arrow keeps its
			// authored placement relative to the screen centre.
			hud_TutorialArrow.transform.localPosition = arrowPrefab.transform.localPosition;
			hud_TutorialArrow.transform.localScale = arrowPrefab.transform.localScale;
			hud_TutorialArrow.transform.localRotation = arrowPrefab.transform.localRotation;
			HUD_Controller.Instance.AddHudElement(hud_TutorialArrow);
		}
		return hud_TutorialArrow;
	}
}
