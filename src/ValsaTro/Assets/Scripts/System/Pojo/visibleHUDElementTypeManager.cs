/*
 * Contract for controlling HUD visibility and tutorial overlays. It keeps visible, hidden and
 * disabled element collections that are cleared together, resolves HUD elements to one or several
 * transforms, and shows or hides messages, indexed arrows, fades, sprites, warnings and info
 * panels.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IVisibleHUDElementTypeManager
{
	void SetVisibleOnPause(bool visible);
	ICollection<EHUDElementType> VisibleHUDElements { get; }
	ICollection<EHUDElementType> HiddenHUDElements { get; }
	ICollection<EHUDElementType> DisabledHUDElements { get; }
	void ClearAllHUDElementsLists();
	EHUDElementState GetVisibleByTutorial(HUD_Element hudElement, EHUDElementState state);
	Transform GetHUDElement(EHUDElementType hudType, ENUIElementType nuiType);
	List<Transform> GetHUDElements(EHUDElementType hudType, ENUIElementType nuiType);
	/// <summary>
	/// The overloads differ: one places the message by a vertical offset, one by a display time,
	/// and one anchors it to a transform at an angle and offset.
	/// </summary>
	void ShowMessage(string message, string title, bool blink, float yOffset);
	void ShowMessage(string message, string title, float time, bool blink);
	void ShowMessage(Transform tr, string message, string title, float angle, float offset, bool blink);
	void HideMessage();
	/// <summary>
	/// Arrows are addressed by idx, so each can be shown and hidden on its own.
	/// </summary>
	void ShowArrow(int idx, Transform tr, float angle, float offset, bool offscreen);
	/// <summary>
	/// Same as ShowArrow but points at several transforms under one index.
	/// </summary>
	void ShowMultiPlacedArrow(int idx, List<Transform> trs, float angle, float offset, bool offscreen);
	void HideArrow(int idx);
	void ShowFade(Transform tr, EFadeType fadeType, Vector3 fadeScale, Vector3 fadeOffset);
	void HideFade();
	void ShowSprite(ETutorialSprites sprite, Transform tr, Vector3 offset);
	void HideSprite();
	void ShowWarning(string text);
	void HideWarning();
	void ShowMiniInfo(string message, bool tapAnywhere, int speakerId, float plateY);
	void ShowInfo(string message, bool tapAnywhere, int speakerId, float plateY);
	void HideInfo();
}
