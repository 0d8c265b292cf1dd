using System;
using UnityEngine;

public static class UIAnimationUtil
{
	// The first animation of the object with this id (any, for an empty id).
	public static UIAnimation GetUIAnimationsById(Component component, string id)
	{
		if (component == null)
			return null;
		foreach (UIAnimation a in component.GetComponents<UIAnimation>())
		{
			if (string.IsNullOrEmpty(id) || a.id == id)
				return a;
		}
		return null;
	}

	public static void GetAllUIAnimationsById(Component component, string id, Action<UIAnimation> action)
	{
		if (component == null)
			return;
		foreach (UIAnimation a in component.GetComponents<UIAnimation>())
		{
			if (string.IsNullOrEmpty(id) || a.id == id)
				action(a);
		}
	}

	public static void GetAllUIAnimationsByIdInChildren(Component component, string id, Action<UIAnimation> action)
	{
		if (component == null)
			return;
		foreach (UIAnimation a in component.GetComponentsInChildren<UIAnimation>(true))
		{
			if (string.IsNullOrEmpty(id) || a.id == id)
				action(a);
		}
	}

	public static void GetAllUIAnimations(Component component, Action<UIAnimation> action)
	{
		GetAllUIAnimationsById(component, string.Empty, action);
	}

	public static void GetAllUITweeners(Component component, Action<UITweener> action)
	{
		if (component == null)
			return;
		foreach (UITweener t in component.GetComponents<UITweener>())
			action(t);
	}

	public static void PlayAllUIAnimations(Component component)
	{
		GetAllUIAnimations(component, delegate(UIAnimation a) { a.Play(); });
	}

	public static void StopAllUIAnimations(Component component)
	{
		GetAllUIAnimations(component, delegate(UIAnimation a) { a.Stop(); });
	}
}
