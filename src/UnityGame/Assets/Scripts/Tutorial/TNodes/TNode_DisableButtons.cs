/*
 * Tutorial step that hides or disables HUD elements of the listed types, then shows or enables a
 * second set. For each type, the matching elements are sorted left to right, and a per-type mask
 * string picks which of them are affected. DisableElement changes each element according to the
 * components it carries. It reports an element that has just become visible, which can then get a
 * scale-in animation or have its own Animation clips played.
 */
using System;
using System.Collections.Generic;
using Normandy;
using UnityEngine;

public class TNode_DisableButtons : TNode_Base
{
	public List<ENUIElementType> buttonsToDisable;

	public List<string> disableMasks;

	public List<ENUIElementType> buttonsToEnable;

	public List<string> enableMasks;

	public bool animScale;

	public float animDuration = 1f;

	public bool defaultAnim;

	public Interpolators.EasingType animType;

	private UIAnimationScaleAbsolute _scaleAnim;

	private UIAnimationMoveDelta _moveAnim;

	public new static string GetName()
	{
		return "Tutorial Disable Buttons";
	}

	public override void Activate()
	{
		base.Activate();
		this.ApplyToButtons(this.buttonsToDisable, this.disableMasks, true);
		this.ApplyToButtons(this.buttonsToEnable, this.enableMasks, false);
	}

	/// <summary>
	/// hidden true hides or disables; false restores. SetEnabled is sent only when restoring.
	/// Draggable panels are toggled. Drag contents get a disabled button and 0.3 alpha. Plain
	/// buttons that are not MapIcons get isDisabled. Anything else has its panel alpha, including
	/// child panels, set to 0 or 1, or, without a panel, its GameObject toggled. appearedComponent
	/// is set only when something goes from invisible to visible.
	/// </summary>
	private void DisableElement(Transform tr, bool hidden, bool enabled, ref Component appearedComponent)
	{
		if (!hidden)
		{
			tr.SendMessage("SetEnabled", enabled, SendMessageOptions.DontRequireReceiver);
		}
		if (tr.GetComponent<UIDraggablePanel>())
		{
			tr.GetComponent<UIDraggablePanel>().enabled = !hidden;
		}
		else if (tr.GetComponent<UIDragPanelContents>())
		{
			if (tr.GetComponent<UIBaseButton>())
			{
				tr.GetComponent<UIBaseButton>().isDisabled = hidden;
			}
			if (tr.GetComponent<UIPanel>())
			{
				tr.GetComponent<UIPanel>().alpha = ((!hidden) ? 1f : 0.3f);
			}
		}
		else if (tr.GetComponent<UIBaseButton>() && !tr.GetComponent<MapIcon>())
		{
			tr.GetComponent<UIBaseButton>().isDisabled = hidden;
		}
		else
		{
			bool flag = false;
			if (tr.GetComponent<UIPanel>())
			{
				if (tr.GetComponent<UIPanel>().alpha == 0f && !hidden)
				{
					appearedComponent = tr.GetComponent<UIPanel>();
				}
				tr.GetComponent<UIPanel>().alpha = ((!hidden) ? 1 : 0);
				Array.ForEach<UIPanel>(tr.GetComponentsInChildren<UIPanel>(true), delegate(UIPanel p)
				{
					p.alpha = ((!hidden) ? 1 : 0);
				});
				flag = true;
			}
			if (tr.GetComponent<NUIElement>())
			{
				tr.GetComponent<NUIElement>().enabled = !hidden;
			}
			if (!flag)
			{
				if (!tr.gameObject.activeSelf && !hidden)
				{
					appearedComponent = tr;
				}
				tr.gameObject.SetActive(!hidden);
			}
		}
	}

	private void ApplyToButtons(List<ENUIElementType> buttons, List<string> masks, bool hidden)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			List<Transform> hudelements = this._hud.GetHUDElements(EHUDElementType.NONE, buttons[i]);
			if (hudelements != null && hudelements.Count != 0)
			{
				// Sorting by world x lines mask positions up with screen order.
				hudelements.Sort((Transform x, Transform y) => (x.transform.position.x >= y.transform.position.x) ? 1 : -1);
				for (int j = 0; j < hudelements.Count; j++)
				{
					// The character at position j of masks[i] decides each element; a missing or
					// short mask defaults to '1'. With mask "1x0" and three elements, the first is
					// affected and enabled, the second is affected with SetEnabled(false), and the
					// third is skipped.
					char c = (masks.Count <= i || masks[i] == null || masks[i].Length <= j) ? '1' : masks[i][j];
					if (c == '1' || c == 'x')
					{
						Component component = null;
						this.DisableElement(hudelements[j], hidden, c != 'x', ref component);
						if (component != null && this.animScale)
						{
							// The scale animation stays on the object after finishing and runs for
							// animDuration with animType.
							this._scaleAnim = component.gameObject.AddComponent<UIAnimationScaleAbsolute>();
							this._scaleAnim.destroyOnFinish = false;
							this._scaleAnim.Setup(0f, 1f, 0f, this.animDuration, this.animType);
							this._scaleAnim.Play();
						}
						if (component != null && component.GetComponentInChildren<Animation>() && this.defaultAnim)
						{
							Animation[] componentsInChildren = component.GetComponentsInChildren<Animation>();
							Array.ForEach<Animation>(componentsInChildren, delegate(Animation a)
							{
								a.Play();
							});
						}
					}
				}
			}
		}
	}
}
